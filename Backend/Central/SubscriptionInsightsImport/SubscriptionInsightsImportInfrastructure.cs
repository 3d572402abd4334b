/*
 * Persists and reads Insights subscription import records in Central's document store. The
 * repository inherits all its storage behaviour from AggregateRepository. The reader resolves a
 * by-id query with QueryFilter.GetById and a list query with CentralPage.Find, which filters by
 * the store's query convention and pages the result.
 */
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Aggregate;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.SubscriptionInsightsImport;

public class SubscriptionInsightsImportRepository : AggregateRepository<SubscriptionInsightsImportIdentifier, SubscriptionInsightsImportAggregate, SubscriptionInsightsImportModel>, ISubscriptionInsightsImportRepository
{
    public SubscriptionInsightsImportRepository(CentralStore store)
        : base(store)
    {
    }
}

public class SubscriptionInsightsImportReader : ISubscriptionInsightsImportReader
{
    private readonly CentralStore store;

    public SubscriptionInsightsImportReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<SubscriptionInsightsImportModel?> HandleAsync(SubscriptionInsightsImportGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<SubscriptionInsightsImportModel>(store, query));

    /// <summary>
    /// Nothing is tested in memory or sorted here, so the query's own fields alone decide which
    /// records come back.
    /// </summary>
    public Task<PagedResult<SubscriptionInsightsImportModel>> HandleAsync(SubscriptionInsightsImportGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<SubscriptionInsightsImportModel>(store, query));
}
