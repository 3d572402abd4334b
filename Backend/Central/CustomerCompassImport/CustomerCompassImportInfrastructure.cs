/*
 * Connects the CustomerCompassImport aggregate to the shared CentralStore. The reader answers
 * by-id queries through QueryFilter.GetById and list queries through LucidQuery.Find. The
 * repository inherits all of its writing from AggregateRepository.
 */
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Queries;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.CustomerCompassImport;

public class CustomerCompassImportReader : ICustomerCompassImportReader
{
    private readonly CentralStore store;

    public CustomerCompassImportReader(CentralStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The store read runs synchronously and is wrapped in a completed task; the cancellation token
    /// is never consulted.
    /// </summary>
    public Task<CustomerCompassImportModel> HandleAsync(CustomerCompassImportGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<CustomerCompassImportModel>(store, query));

    public Task<PagedResult<CustomerCompassImportModel>> HandleAsync(CustomerCompassImportGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<CustomerCompassImportModel>(store, query));
}

/// <summary>
/// Adds no behaviour: the constructor only hands the store to the base, which does every insert and
/// update.
/// </summary>
public class CustomerCompassImportRepository : AggregateRepository<CustomerCompassImportIdentifier, CustomerCompassImportAggregate, CustomerCompassImportModel>, ICustomerCompassImportRepository
{
    public CustomerCompassImportRepository(CentralStore store)
        : base(store)
    {
    }
}
