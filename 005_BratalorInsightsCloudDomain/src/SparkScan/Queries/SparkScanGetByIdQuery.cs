/*
 * Query object naming one SparkScan by Id within an account and client, with each of the three
 * strings tagged with the collection it identifies.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Queries
{
    public class SparkScanGetByIdQuery
    {
        [IdentifierAttribute("Accounts")]
        public string AccountId { get; set; }

        [IdentifierAttribute("Clients")]
        public string ClientId { get; set; }

        [IdentifierAttribute("SparkScans")]
        public string Id { get; set; }
    }
}
