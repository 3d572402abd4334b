/*
 * Query object carrying the account and client identifiers for fetching the active SparkScan, each
 * string tagged with IdentifierAttribute naming its collection.
 */
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Queries
{
    public class SparkScanGetActiveQuery
    {
        [IdentifierAttribute("Accounts")]
        public string AccountId { get; set; }

        [IdentifierAttribute("Clients")]
        public string ClientId { get; set; }
    }
}
