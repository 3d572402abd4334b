using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a LastOrchestrationMonitorOrchestrationCommand can carry.
    /// </summary>
    public interface ILastOrchestrationMonitorOrchestrationRequest : IAggregateRequest
    {
    }
}
