/*
 * Keeps CustomerNetSuiteImport aggregates in the CentralStore. The reader fetches one record with
 * QueryFilter.GetById and a filtered page with LucidQuery.Find. The repository takes every write
 * unchanged from AggregateRepository.
 */
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Queries;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.CustomerNetSuiteImport;

public class CustomerNetSuiteImportReader : ICustomerNetSuiteImportReader
{
    private readonly CentralStore store;

    public CustomerNetSuiteImportReader(CentralStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Both handlers are synchronous underneath and return completed tasks; neither one looks at
    /// the cancellation token.
    /// </summary>
    public Task<CustomerNetSuiteImportModel> HandleAsync(CustomerNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<CustomerNetSuiteImportModel>(store, query));

    public Task<PagedResult<CustomerNetSuiteImportModel>> HandleAsync(CustomerNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<CustomerNetSuiteImportModel>(store, query));
}

/// <summary>
/// The constructor passes the shared store to the base, and the class has no other members.
/// </summary>
public class CustomerNetSuiteImportRepository : AggregateRepository<CustomerNetSuiteImportIdentifier, CustomerNetSuiteImportAggregate, CustomerNetSuiteImportModel>, ICustomerNetSuiteImportRepository
{
    public CustomerNetSuiteImportRepository(CentralStore store)
        : base(store)
    {
    }
}
