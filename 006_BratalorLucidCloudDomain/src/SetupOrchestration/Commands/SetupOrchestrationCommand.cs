/*
 * Binds a setup orchestration identifier to a request and the issuing user. The base aggregate
 * command exposes all three to handlers.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Commands;

public class SetupOrchestrationCommand <T> : AggregateCommand<SetupOrchestrationIdentifier, T> where T : IAggregateRequest
{
    public SetupOrchestrationCommand( SetupOrchestrationIdentifier identifier, T request, string createdByUserId ) : base( identifier, request, createdByUserId )
    {
    }
}
