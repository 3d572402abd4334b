using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a last orchestration monitor orchestration command can carry.
    /// </summary>
    public interface ILastOrchestrationMonitorOrchestrationRequest : IOrchestrationRequest
    {
    }
}
