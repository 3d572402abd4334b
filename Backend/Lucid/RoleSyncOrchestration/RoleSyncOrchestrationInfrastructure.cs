/*
 * Stores role sync orchestration records by handing LucidStore to OrchestrationRepository with
 * this kind's identifier and model types.
 */
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.RoleSyncOrchestration;

public class RoleSyncOrchestrationRepository : OrchestrationRepository<RoleSyncOrchestrationIdentifier, RoleSyncOrchestrationModel>, IRoleSyncOrchestrationRepository
{
    public RoleSyncOrchestrationRepository(LucidStore store)
        : base(store)
    {
    }
}
