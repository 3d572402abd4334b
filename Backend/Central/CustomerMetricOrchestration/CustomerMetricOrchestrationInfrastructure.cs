/*
 * Binds customer-metric orchestrations to OrchestrationReader for reads and to
 * OrchestrationRepository for writes. The collection comes from
 * CustomerMetricOrchestrationIdentifier, and neither class adds code beyond handing the
 * CentralStore to its base.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models;
using Backend.Central.Common;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.CustomerMetricOrchestration;

/// <summary>
/// Get-last reads run a default list query through the base and take its first item.
/// </summary>
public class CustomerMetricOrchestrationReader : OrchestrationReader<CustomerMetricOrchestrationIdentifier, CustomerMetricOrchestrationModel>, ICustomerMetricOrchestrationReader
{
    public CustomerMetricOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}

public class CustomerMetricOrchestrationRepository : OrchestrationRepository<CustomerMetricOrchestrationIdentifier, CustomerMetricOrchestrationModel>, ICustomerMetricOrchestrationRepository
{
    public CustomerMetricOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}
