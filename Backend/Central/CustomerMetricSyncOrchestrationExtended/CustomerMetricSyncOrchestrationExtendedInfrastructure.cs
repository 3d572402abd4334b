/*
 * Stores the extended customer-metric-sync records as an ordinary aggregate over the CentralStore,
 * not through the orchestration reader and repository that the plain sync orchestration uses.
 * By-id reads go through QueryFilter.GetById, list reads through LucidQuery.Find, and writes
 * through AggregateRepository. History handling and result ordering are therefore whatever those
 * shared helpers do.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Queries;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.CustomerMetricSyncOrchestrationExtended;

public class CustomerMetricSyncOrchestrationExtendedReader : ICustomerMetricSyncOrchestrationExtendedReader
{
    private readonly CentralStore store;

    public CustomerMetricSyncOrchestrationExtendedReader(CentralStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The cancellation token is not passed on; the store call is synchronous and its result is
    /// wrapped in a completed task.
    /// </summary>
    public Task<CustomerMetricSyncOrchestrationExtendedModel> HandleAsync(CustomerMetricSyncOrchestrationExtendedGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<CustomerMetricSyncOrchestrationExtendedModel>(store, query));

    public Task<PagedResult<CustomerMetricSyncOrchestrationExtendedModel>> HandleAsync(CustomerMetricSyncOrchestrationExtendedGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<CustomerMetricSyncOrchestrationExtendedModel>(store, query));
}

/// <summary>
/// Declares only the constructor; every write comes from the base.
/// </summary>
public class CustomerMetricSyncOrchestrationExtendedRepository : AggregateRepository<CustomerMetricSyncOrchestrationExtendedIdentifier, CustomerMetricSyncOrchestrationExtendedAggregate, CustomerMetricSyncOrchestrationExtendedModel>, ICustomerMetricSyncOrchestrationExtendedRepository
{
    public CustomerMetricSyncOrchestrationExtendedRepository(CentralStore store)
        : base(store)
    {
    }
}
