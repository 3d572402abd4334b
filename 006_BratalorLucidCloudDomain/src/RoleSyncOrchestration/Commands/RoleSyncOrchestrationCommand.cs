/*
 * Pairs a role sync request with the orchestration identifier it targets; the constructor passes
 * null as the third argument to the base command.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Commands;

public class RoleSyncOrchestrationCommand<T> : AggregateCommand<RoleSyncOrchestrationIdentifier, T> where T : IAggregateRequest
{
    public RoleSyncOrchestrationCommand(RoleSyncOrchestrationIdentifier identifier, T request) : base(identifier, request, null)
    {
    }
}
