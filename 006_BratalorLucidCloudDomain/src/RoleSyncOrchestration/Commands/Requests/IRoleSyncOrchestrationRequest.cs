using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Commands.Requests;

/// <summary>
/// Marks the requests that RoleSyncOrchestration commands carry.
/// </summary>
public interface IRoleSyncOrchestrationRequest : IAggregateRequest
{
}
