using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AccountMetricCommand can carry.
    /// </summary>
    public interface IAccountMetricRequest : IAggregateRequest
    {
    }
}
