/*
 * Binds the setup orchestration repository contract to the generic OrchestrationRepository over
 * LucidStore. The class only fixes the identifier and model types, so storage behaviour comes from
 * the base class.
 */
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.SetupOrchestration;

public class SetupOrchestrationRepository : OrchestrationRepository<SetupOrchestrationIdentifier, SetupOrchestrationModel>, ISetupOrchestrationRepository
{
    public SetupOrchestrationRepository(LucidStore store)
        : base(store)
    {
    }
}
