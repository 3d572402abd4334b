/*
 * Request that records a processing failure message against a scan's voice.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests
{
    public class SparkScanVoiceProcessInfoErrorRequest : ISparkScanRequest, IAggregateRequest
    {
        /// <summary>
        /// The run handler fills this with the full exception text, including the stack trace.
        /// </summary>
        [Required]
        public string Error { get; set; }
    }
}
