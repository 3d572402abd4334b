using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored customer metric sync orchestration runs.
    /// </summary>
    public interface ICustomerMetricSyncOrchestrationReader : IOrchestrationSequentialReader<CustomerMetricSyncOrchestrationModel>
    {
    }
}
