using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a customer metric sync orchestration command can carry.
    /// </summary>
    public interface ICustomerMetricSyncOrchestrationRequest : IOrchestrationRequest
    {
    }
}
