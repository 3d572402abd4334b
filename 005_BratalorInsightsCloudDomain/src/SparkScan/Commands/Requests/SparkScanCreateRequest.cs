/*
 * Empty marker request; the create handler builds a new scan aggregate from it.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests
{
    public class SparkScanCreateRequest : ISparkScanRequest, IAggregateRequest
    { }
}
