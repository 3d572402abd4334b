using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Queries
{
    /// <summary>
    /// The common orchestration queries over monitor runs.
    /// </summary>
    public interface ILastOrchestrationMonitorOrchestrationQueryHandler : IOrchestrationQueryHandler<LastOrchestrationMonitorOrchestrationModel>
    {
    }
}
