using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a customer metric orchestration command can carry.
    /// </summary>
    public interface ICustomerMetricOrchestrationRequest : IOrchestrationRequest
    {
    }
}
