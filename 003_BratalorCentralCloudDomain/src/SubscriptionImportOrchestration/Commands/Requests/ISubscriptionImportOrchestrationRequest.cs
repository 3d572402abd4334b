using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a subscription import orchestration command can carry.
    /// </summary>
    public interface ISubscriptionImportOrchestrationRequest : IOrchestrationRequest
    {
    }
}
