using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Infrastructure;

/// <summary>
/// Creates, rewinds and terminates RoleSyncOrchestration records.
/// </summary>
public interface IRoleSyncOrchestrationRepository : IOrchestrationRepository<RoleSyncOrchestrationIdentifier, RoleSyncOrchestrationModel>
{
}
