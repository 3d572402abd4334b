using Bratalor.Central.Cloud.Domain.CustomerMetric.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Infrastructure
{
    /// <summary>
    /// Loads and saves customer metric aggregates.
    /// </summary>
    public interface ICustomerMetricRepository : IAggregateRepository<CustomerMetricIdentifier, CustomerMetricAggregate, CustomerMetricModel>
    {
    }
}
