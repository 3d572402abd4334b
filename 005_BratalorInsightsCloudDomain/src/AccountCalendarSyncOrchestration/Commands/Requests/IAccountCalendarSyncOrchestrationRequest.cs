using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AccountCalendarSyncOrchestrationCommand can carry.
    /// </summary>
    public interface IAccountCalendarSyncOrchestrationRequest : IAggregateRequest
    {
    }
}
