/*
 * Query object requesting the next SparkScan id for an account and client; both fields are marked
 * Required through data annotations instead of IdentifierAttribute.
 */
using ZettaVision.CloudCore.Domain;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Queries
{
    [IdentifierAttribute("SparkScans")]
    public class SparkScanGetNextIdQuery
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string ClientId { get; set; }
    }
}
