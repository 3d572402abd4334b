/*
 * Gives CustomerProImport aggregates a store-backed reader and repository. One record comes from
 * QueryFilter.GetById, a filtered page from LucidQuery.Find, and writes from the generic
 * AggregateRepository base.
 */
using Bratalor.Central.Cloud.Domain.CustomerProImport.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Queries;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.CustomerProImport;

public class CustomerProImportReader : ICustomerProImportReader
{
    private readonly CentralStore store;

    public CustomerProImportReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<CustomerProImportModel> HandleAsync(CustomerProImportGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<CustomerProImportModel>(store, query));

    /// <summary>
    /// Filtering and paging are all done by LucidQuery.Find; the result comes back as an already
    /// completed task, and cancellation is ignored.
    /// </summary>
    public Task<PagedResult<CustomerProImportModel>> HandleAsync(CustomerProImportGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<CustomerProImportModel>(store, query));
}

/// <summary>
/// No members beyond the constructor, which hands the CentralStore to the base.
/// </summary>
public class CustomerProImportRepository : AggregateRepository<CustomerProImportIdentifier, CustomerProImportAggregate, CustomerProImportModel>, ICustomerProImportRepository
{
    public CustomerProImportRepository(CentralStore store)
        : base(store)
    {
    }
}
