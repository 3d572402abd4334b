using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a SparkScanCommand can carry.
    /// </summary>
    public interface ISparkScanRequest : IAggregateRequest
    {
    }
}
