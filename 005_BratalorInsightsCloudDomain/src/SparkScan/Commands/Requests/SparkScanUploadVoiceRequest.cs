/*
 * Request that carries an uploaded audio file stream and a flag that controls whether processing
 * is queued.
 */
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests
{
    public class SparkScanUploadVoiceRequest : ISparkScanRequest, IAggregateRequest
    {
        /// <summary>
        /// Enqueue defaults to true, so callers get a queued processing run unless they clear the
        /// flag.
        /// </summary>
        public SparkScanUploadVoiceRequest()
        {
            this.Enqueue = true;
        }
        public FileStreamModel File { get; set; }
        public bool Enqueue { get; set; }
    }
}
