using Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the LastOrchestrationMonitorOrchestration runs.
    /// </summary>
    public interface ILastOrchestrationMonitorOrchestrationRepository : IOrchestrationSequentialRepository<LastOrchestrationMonitorOrchestrationIdentifier, LastOrchestrationMonitorOrchestrationModel>
    {
    }
}
