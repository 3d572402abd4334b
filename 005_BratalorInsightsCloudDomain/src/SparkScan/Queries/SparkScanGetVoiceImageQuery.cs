/*
 * Plain query carrying account, client and SparkScan ids, with no identifier or validation
 * attributes.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.Queries
{
    public class SparkScanGetVoiceImageQuery
    {
        public string AccountId { get; set; }
        public string ClientId { get; set; }
        public string Id { get; set; }
    }
}
