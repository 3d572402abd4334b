/*
 * Empty marker request that the upload handler applies once a voice is sure to exist.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests
{
    public class SparkScanVoiceProcessInfoCreateRequest : ISparkScanRequest, IAggregateRequest
    {
    }
}
