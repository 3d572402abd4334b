/*
 * Stores and reads CustomerMetric aggregates in the CentralStore using the same generic pieces as
 * the import aggregates. It uses QueryFilter.GetById for one record, LucidQuery.Find for a page,
 * and AggregateRepository for writes.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetric.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Queries;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.CustomerMetric;

public class CustomerMetricReader : ICustomerMetricReader
{
    private readonly CentralStore store;

    public CustomerMetricReader(CentralStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Runs synchronously; the task is already complete when it is returned, and cancellation is
    /// never checked.
    /// </summary>
    public Task<CustomerMetricModel> HandleAsync(CustomerMetricGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<CustomerMetricModel>(store, query));

    public Task<PagedResult<CustomerMetricModel>> HandleAsync(CustomerMetricGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<CustomerMetricModel>(store, query));
}

/// <summary>
/// No overrides: inserts and updates behave exactly as in the base repository.
/// </summary>
public class CustomerMetricRepository : AggregateRepository<CustomerMetricIdentifier, CustomerMetricAggregate, CustomerMetricModel>, ICustomerMetricRepository
{
    public CustomerMetricRepository(CentralStore store)
        : base(store)
    {
    }
}
