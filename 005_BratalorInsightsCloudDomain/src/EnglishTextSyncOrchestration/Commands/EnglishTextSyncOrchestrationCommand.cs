/*
 * Wraps a request of any IAggregateRequest type together with the orchestration identifier as an
 * aggregate command, always passing null as the base constructor's third argument.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Commands
{
    public class EnglishTextSyncOrchestrationCommand<T> : AggregateCommand<EnglishTextSyncOrchestrationIdentifier, T>
        where T : IAggregateRequest
    {
        public EnglishTextSyncOrchestrationCommand(EnglishTextSyncOrchestrationIdentifier identifier, T request)
            : base(identifier, request, null)
        {
        }
    }
}
