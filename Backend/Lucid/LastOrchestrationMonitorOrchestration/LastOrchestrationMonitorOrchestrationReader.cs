/*
 * Reads last-orchestration-monitor orchestration records through OrchestrationReader, which finds
 * them in the collection named by the identifier type and strips history from list results.
 */
using Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using Backend.Host;

namespace Backend.Lucid.LastOrchestrationMonitorOrchestration;

public class LastOrchestrationMonitorOrchestrationReader : OrchestrationReader<LastOrchestrationMonitorOrchestrationIdentifier, LastOrchestrationMonitorOrchestrationModel>, ILastOrchestrationMonitorOrchestrationReader
{
    public LastOrchestrationMonitorOrchestrationReader(LucidStore store)
        : base(store)
    {
    }
}
