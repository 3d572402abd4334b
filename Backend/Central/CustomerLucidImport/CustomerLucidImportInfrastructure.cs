/*
 * Gives the CustomerLucidImport aggregate a reader and a repository over the CentralStore. By-id
 * reads use QueryFilter.GetById, filtered pages use LucidQuery.Find, and all writes come from
 * AggregateRepository.
 */
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Queries;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.CustomerLucidImport;

public class CustomerLucidImportReader : ICustomerLucidImportReader
{
    private readonly CentralStore store;

    public CustomerLucidImportReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<CustomerLucidImportModel> HandleAsync(CustomerLucidImportGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<CustomerLucidImportModel>(store, query));

    /// <summary>
    /// Paging and filtering are left to LucidQuery.Find; this method only wraps its result in a
    /// completed task and ignores the cancellation token.
    /// </summary>
    public Task<PagedResult<CustomerLucidImportModel>> HandleAsync(CustomerLucidImportGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<CustomerLucidImportModel>(store, query));
}

/// <summary>
/// Only the constructor is declared, and it passes the store to the base.
/// </summary>
public class CustomerLucidImportRepository : AggregateRepository<CustomerLucidImportIdentifier, CustomerLucidImportAggregate, CustomerLucidImportModel>, ICustomerLucidImportRepository
{
    public CustomerLucidImportRepository(CentralStore store)
        : base(store)
    {
    }
}
