/*
 * Persists and reads Lucid subscription import records in Central's document store. All storage
 * comes from the inherited AggregateRepository. The reader answers a by-id query with
 * QueryFilter.GetById and a list query with CentralPage.Find, which applies the store's convention
 * filter to the query's fields before paging.
 */
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Aggregate;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.SubscriptionLucidImport;

public class SubscriptionLucidImportRepository : AggregateRepository<SubscriptionLucidImportIdentifier, SubscriptionLucidImportAggregate, SubscriptionLucidImportModel>, ISubscriptionLucidImportRepository
{
    public SubscriptionLucidImportRepository(CentralStore store)
        : base(store)
    {
    }
}

public class SubscriptionLucidImportReader : ISubscriptionLucidImportReader
{
    private readonly CentralStore store;

    public SubscriptionLucidImportReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<SubscriptionLucidImportModel?> HandleAsync(SubscriptionLucidImportGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<SubscriptionLucidImportModel>(store, query));

    /// <summary>
    /// No in-memory test, sort or own field list is passed, so the page follows the filter's own
    /// order.
    /// </summary>
    public Task<PagedResult<SubscriptionLucidImportModel>> HandleAsync(SubscriptionLucidImportGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<SubscriptionLucidImportModel>(store, query));
}
