using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a customer metric sync orchestration extended command can carry.
    /// </summary>
    public interface ICustomerMetricSyncOrchestrationExtendedRequest : IOrchestrationRequest
    {
    }
}
