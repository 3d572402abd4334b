/*
 * Serves customer-metric-sync orchestrations from the CentralStore through the generic
 * orchestration reader and repository, keyed by the collection that
 * CustomerMetricSyncOrchestrationIdentifier maps to.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Models;
using Backend.Central.Common;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.CustomerMetricSyncOrchestration;

/// <summary>
/// By-id reads throw ObjectNotFoundException on a missing record and keep History only when the
/// query asks for it; list reads always drop it.
/// </summary>
public class CustomerMetricSyncOrchestrationReader : OrchestrationReader<CustomerMetricSyncOrchestrationIdentifier, CustomerMetricSyncOrchestrationModel>, ICustomerMetricSyncOrchestrationReader
{
    public CustomerMetricSyncOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}

public class CustomerMetricSyncOrchestrationRepository : OrchestrationRepository<CustomerMetricSyncOrchestrationIdentifier, CustomerMetricSyncOrchestrationModel>, ICustomerMetricSyncOrchestrationRepository
{
    public CustomerMetricSyncOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}
