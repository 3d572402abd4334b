using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates customer metric sync orchestration runs.
    /// </summary>
    public interface ICustomerMetricSyncOrchestrationRepository : IOrchestrationRepository<CustomerMetricSyncOrchestrationIdentifier, CustomerMetricSyncOrchestrationModel>
    {
    }
}
