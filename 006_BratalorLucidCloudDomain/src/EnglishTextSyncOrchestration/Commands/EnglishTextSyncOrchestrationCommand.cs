/*
 * Pairs a sync orchestration identifier with a request; unlike the English text command, it always
 * passes a null user id to the base.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Commands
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
