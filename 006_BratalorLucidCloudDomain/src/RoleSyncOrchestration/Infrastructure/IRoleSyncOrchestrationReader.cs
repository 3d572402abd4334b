using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Infrastructure;

/// <summary>
/// Reads RoleSyncOrchestration records.
/// </summary>
public interface IRoleSyncOrchestrationReader : IOrchestrationSequentialReader<RoleSyncOrchestrationModel>
{
}
