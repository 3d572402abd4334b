/*
 * Binds a VirtualItemImportOrchestration identifier to one request type limited to
 * IAggregateRequest. The handler picks its overload by that type argument.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Commands
{
    public class VirtualItemImportOrchestrationCommand<T> : AggregateCommand<VirtualItemImportOrchestrationIdentifier, T> where T : IAggregateRequest
    {
        public VirtualItemImportOrchestrationCommand(VirtualItemImportOrchestrationIdentifier identifier, T request) : base(identifier, request)
        {
        }
    }
}
