using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands;

/// <summary>
/// Wraps a LastOrchestrationMonitorOrchestration request with its identifier and the acting user.
/// </summary>
public class LastOrchestrationMonitorOrchestrationCommand<T> : AggregateCommand<LastOrchestrationMonitorOrchestrationIdentifier, T>
    where T : IAggregateRequest
{
    public LastOrchestrationMonitorOrchestrationCommand(LastOrchestrationMonitorOrchestrationIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId)
    {
    }
}
