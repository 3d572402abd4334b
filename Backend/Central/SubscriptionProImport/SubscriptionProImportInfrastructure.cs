/*
 * Persists and reads Pro subscription import records in Central's document store. The repository
 * adds nothing to AggregateRepository. The reader passes by-id queries to QueryFilter.GetById and
 * list queries to CentralPage.Find, where the store's convention filter and paging do all the
 * work.
 */
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Aggregate;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.SubscriptionProImport;

public class SubscriptionProImportRepository : AggregateRepository<SubscriptionProImportIdentifier, SubscriptionProImportAggregate, SubscriptionProImportModel>, ISubscriptionProImportRepository
{
    public SubscriptionProImportRepository(CentralStore store)
        : base(store)
    {
    }
}

public class SubscriptionProImportReader : ISubscriptionProImportReader
{
    private readonly CentralStore store;

    public SubscriptionProImportReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<SubscriptionProImportModel> HandleAsync(SubscriptionProImportGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<SubscriptionProImportModel>(store, query));

    /// <summary>
    /// With no extra arguments, CentralPage only filters by the query's fields and pages.
    /// </summary>
    public Task<PagedResult<SubscriptionProImportModel>> HandleAsync(SubscriptionProImportGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<SubscriptionProImportModel>(store, query));
}
