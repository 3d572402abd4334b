using Backend.Host;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.VirtualItemImportOrchestration;

public class VirtualItemImportOrchestrationRepository : OrchestrationRepository<VirtualItemImportOrchestrationIdentifier, VirtualItemImportOrchestrationModel>, IVirtualItemImportOrchestrationRepository
{
    public VirtualItemImportOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

public class VirtualItemImportOrchestrationReader : InsightsOrchestrationReader<VirtualItemImportOrchestrationIdentifier, VirtualItemImportOrchestrationModel>, IVirtualItemImportOrchestrationReader
{
    public VirtualItemImportOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

