/*
 * Stores last-orchestration-monitor orchestration records by handing LucidStore to
 * OrchestrationRepository with this kind's identifier and model types. All of its behaviour comes
 * from that base.
 */
using Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.LastOrchestrationMonitorOrchestration;

public class LastOrchestrationMonitorOrchestrationRepository : OrchestrationRepository<LastOrchestrationMonitorOrchestrationIdentifier, LastOrchestrationMonitorOrchestrationModel>, ILastOrchestrationMonitorOrchestrationRepository
{
    public LastOrchestrationMonitorOrchestrationRepository(LucidStore store)
        : base(store)
    {
    }
}
