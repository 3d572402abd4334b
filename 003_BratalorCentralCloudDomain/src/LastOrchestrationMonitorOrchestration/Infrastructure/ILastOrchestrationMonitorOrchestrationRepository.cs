using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates last orchestration monitor orchestration runs.
    /// </summary>
    public interface ILastOrchestrationMonitorOrchestrationRepository : IOrchestrationRepository<LastOrchestrationMonitorOrchestrationIdentifier, LastOrchestrationMonitorOrchestrationModel>
    {
    }
}
