using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates customer metric orchestration runs.
    /// </summary>
    public interface ICustomerMetricOrchestrationRepository : IOrchestrationRepository<CustomerMetricOrchestrationIdentifier, CustomerMetricOrchestrationModel>
    {
    }
}
