/*
 * Binds the last-orchestration monitor orchestration to CentralStore. A repository stores its
 * state and a reader queries it, and both take every operation from the generic orchestration base
 * classes, adding only the identifier and model types.
 */
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;
using Backend.Central.Common;
using Backend.Central.SetupOrchestration;

namespace Backend.Central.LastOrchestrationMonitorOrchestration;

public class LastOrchestrationMonitorOrchestrationRepository : OrchestrationRepository<LastOrchestrationMonitorOrchestrationIdentifier, LastOrchestrationMonitorOrchestrationModel>, ILastOrchestrationMonitorOrchestrationRepository
{
    public LastOrchestrationMonitorOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Built on the same CentralStore type as the repository above, so it sees the monitor records
/// stored there.
/// </summary>
public class LastOrchestrationMonitorOrchestrationReader : OrchestrationReader<LastOrchestrationMonitorOrchestrationIdentifier, LastOrchestrationMonitorOrchestrationModel>, ILastOrchestrationMonitorOrchestrationReader
{
    public LastOrchestrationMonitorOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}
