using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands
{
    /// <summary>
    /// Command for a monitor run; it never records a creating user id.
    /// </summary>
    public class LastOrchestrationMonitorOrchestrationCommand<T> : AggregateCommand<LastOrchestrationMonitorOrchestrationIdentifier, T>
        where T : IAggregateRequest
    {
        public LastOrchestrationMonitorOrchestrationCommand(LastOrchestrationMonitorOrchestrationIdentifier identifier, T request)
            : base(identifier, request, null)
        {
        }
    }
}
