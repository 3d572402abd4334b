/*
 * Wraps an aggregate request of type T with the identifier of the Auth0 email sync orchestration
 * it targets, and passes both unchanged to the AggregateCommand base.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Commands
{
    public class Auth0EmailSyncOrchestrationCommand<T> : AggregateCommand<Auth0EmailSyncOrchestrationIdentifier, T> where T : IAggregateRequest
    {
        public Auth0EmailSyncOrchestrationCommand(
            Auth0EmailSyncOrchestrationIdentifier identifier,
            T request) :
            base(identifier, request)
        {
        }
    }
}
