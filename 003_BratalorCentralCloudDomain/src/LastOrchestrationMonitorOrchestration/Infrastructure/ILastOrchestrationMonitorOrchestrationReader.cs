using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored last orchestration monitor runs.
    /// </summary>
    public interface ILastOrchestrationMonitorOrchestrationReader : IOrchestrationSequentialReader<LastOrchestrationMonitorOrchestrationModel>
    {
    }
}
