/*
 * Query object for listing SparkScans under one account and client, with an optional status filter
 * and paging parameters; the class itself carries the SparkScans identifier attribute.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Queries
{
    [IdentifierAttribute("SparkScans")]
    public class SparkScanGetAllQuery
    {
        [IdentifierAttribute("Accounts")]
        public string AccountId { get; set; }
        [IdentifierAttribute("Clients")]
        public string ClientId { get; set; }
        public SparkScanStatusEnum? Status { get; set; }
        public PageParametersModel PageParameters { get; set; }
    }
}
