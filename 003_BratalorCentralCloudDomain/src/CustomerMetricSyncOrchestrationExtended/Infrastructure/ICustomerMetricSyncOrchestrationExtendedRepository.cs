using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Infrastructure
{
    /// <summary>
    /// Loads and saves customer metric sync orchestration extended aggregates.
    /// </summary>
    public interface ICustomerMetricSyncOrchestrationExtendedRepository : IAggregateRepository<CustomerMetricSyncOrchestrationExtendedIdentifier, CustomerMetricSyncOrchestrationExtendedAggregate, CustomerMetricSyncOrchestrationExtendedModel>
    {
    }
}
