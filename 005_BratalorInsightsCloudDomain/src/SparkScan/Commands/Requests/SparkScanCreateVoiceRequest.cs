/*
 * Empty marker request that the upload handler applies when a scan has no voice yet.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests
{
    public class SparkScanCreateVoiceRequest : ISparkScanRequest, IAggregateRequest
    { }
}
