/*
 * Wraps a sync orchestration identifier and a request into an aggregate command. The third base
 * argument is left at its default; CachedAggregateCommand fills that same argument with a user id.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Commands
{
    public class Auth0EmailSyncOrchestrationCommand<T> : AggregateCommand<Auth0EmailSyncOrchestrationIdentifier, T>
        where T : IAggregateRequest
    {
        public Auth0EmailSyncOrchestrationCommand(Auth0EmailSyncOrchestrationIdentifier identifier, T request) : base(identifier, request, default)
        {
        }
    }
}
