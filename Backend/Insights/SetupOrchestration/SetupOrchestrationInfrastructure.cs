/*
 * Binds the setup orchestration identifier and model to the shared orchestration repository and
 * reader base types, both over the InsightsStore; neither class adds members of its own, so all
 * behaviour comes from those bases.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.SetupOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.SetupOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.SetupOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.SetupOrchestration;

public class SetupOrchestrationRepository : OrchestrationRepository<SetupOrchestrationIdentifier, SetupOrchestrationModel>, ISetupOrchestrationRepository
{
    public SetupOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

public class SetupOrchestrationReader : InsightsOrchestrationReader<SetupOrchestrationIdentifier, SetupOrchestrationModel>, ISetupOrchestrationReader
{
    public SetupOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

