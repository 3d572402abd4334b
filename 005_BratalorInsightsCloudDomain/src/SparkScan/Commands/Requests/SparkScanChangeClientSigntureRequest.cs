/*
 * Request payload that carries a new client signature string for a scan aggregate.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests
{
    public class SparkScanChangeClientSigntureRequest : ISparkScanRequest, IAggregateRequest
    {
        /// <summary>
        /// Under data-annotation validation, a null, empty or whitespace-only signature fails
        /// [Required].
        /// </summary>
        [Required]
        public string ClientSignature { get; set; }
    }
}
