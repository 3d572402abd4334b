/*
 * Empty marker request that the verified handler passes unchanged to the aggregate.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests
{
    public class SparkScanVoiceVerifiedRequest :ISparkScanRequest, IAggregateRequest
    {
    }
}
