/*
 * Pairs a monitor run identifier with one request of type T; the handler picks its HandleAsync
 * overload by T, such as create, rewind, terminate or send notifications.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands
{
    public class LastOrchestrationMonitorOrchestrationCommand<T> : AggregateCommand<LastOrchestrationMonitorOrchestrationIdentifier, T> where T : IAggregateRequest
    {
        public LastOrchestrationMonitorOrchestrationCommand(LastOrchestrationMonitorOrchestrationIdentifier identifier, T request) : base(identifier, request)
        {
        }
    }
}
