using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored customer metric orchestration runs.
    /// </summary>
    public interface ICustomerMetricOrchestrationReader : IOrchestrationSequentialReader<CustomerMetricOrchestrationModel>
    {
    }
}
