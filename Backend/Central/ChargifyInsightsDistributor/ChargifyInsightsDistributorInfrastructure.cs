/*
 * Gives Chargify Insights distributors a reader and a repository over the CentralStore. The reader
 * answers id lookups and list queries, and the repository saves the distributor aggregates through
 * the generic AggregateRepository base.
 */
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Models;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Queries;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.ChargifyInsightsDistributor;

/// <summary>
/// Results are computed on the calling thread and returned as already-completed tasks, so neither
/// handler looks at its cancellation token.
/// </summary>
public class ChargifyInsightsDistributorReader : IChargifyInsightsDistributorReader
{
    private readonly CentralStore store;

    public ChargifyInsightsDistributorReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<ChargifyInsightsDistributorModel> HandleAsync(ChargifyInsightsDistributorGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ChargifyInsightsDistributorModel>(store, query));

    /// <summary>
    /// No field is removed from the query and no predicate is supplied, so every filter the list
    /// query carries is applied by LucidQuery.Find alone.
    /// </summary>
    public Task<PagedResult<ChargifyInsightsDistributorModel>> HandleAsync(ChargifyInsightsDistributorGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<ChargifyInsightsDistributorModel>(store, query));
}

public class ChargifyInsightsDistributorRepository : AggregateRepository<ChargifyInsightsDistributorIdentifier, ChargifyInsightsDistributorAggregate, ChargifyInsightsDistributorModel>, IChargifyInsightsDistributorRepository
{
    public ChargifyInsightsDistributorRepository(CentralStore store)
        : base(store)
    {
    }
}
