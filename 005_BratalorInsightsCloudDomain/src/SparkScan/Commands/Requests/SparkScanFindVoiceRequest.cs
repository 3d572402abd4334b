/*
 * Empty marker request with no properties; only its type carries meaning.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests
{
    public class SparkScanFindVoiceRequest : ISparkScanRequest, IAggregateRequest
    { }
}
