using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AccountMetricOrchestrationCommand can carry.
    /// </summary>
    public interface IAccountMetricOrchestrationRequest : IAggregateRequest
    {
    }
}
