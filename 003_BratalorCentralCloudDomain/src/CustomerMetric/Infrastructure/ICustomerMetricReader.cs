/*
 * Declares a reader for customer metrics with a single fetch by CustomerMetricGetByIdQuery and a
 * paged fetch returning PagedResult, matching ICustomerMetricQueryHandler.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Infrastructure;

public interface ICustomerMetricReader
{
    Task<CustomerMetricModel> HandleAsync(CustomerMetricGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<CustomerMetricModel>> HandleAsync(CustomerMetricGetAllQuery query, CancellationToken cancellationToken = default);
}
