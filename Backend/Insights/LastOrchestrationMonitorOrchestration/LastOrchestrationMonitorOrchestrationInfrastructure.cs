/*
 * Saves the last orchestration monitor orchestration's state to the InsightsStore through the
 * generic OrchestrationRepository base.
 */
using Backend.Host;
using Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.LastOrchestrationMonitorOrchestration;

/// <summary>
/// Adds no members; the store passed in is all it contributes.
/// </summary>
public class LastOrchestrationMonitorOrchestrationRepository : OrchestrationRepository<LastOrchestrationMonitorOrchestrationIdentifier, LastOrchestrationMonitorOrchestrationModel>, ILastOrchestrationMonitorOrchestrationRepository
{
    public LastOrchestrationMonitorOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

