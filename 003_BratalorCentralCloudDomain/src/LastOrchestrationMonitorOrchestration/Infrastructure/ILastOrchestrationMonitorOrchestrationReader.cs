using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored last orchestration monitor orchestration runs.
    /// </summary>
    public interface ILastOrchestrationMonitorOrchestrationReader : IOrchestrationSequentialReader<LastOrchestrationMonitorOrchestrationModel>
    {
    }
}
