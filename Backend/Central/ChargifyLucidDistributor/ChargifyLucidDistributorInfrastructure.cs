/*
 * Serves Chargify Lucid distributors from the CentralStore. Its reader answers by-id and list
 * queries, and its repository keeps the distributor aggregates through the generic
 * AggregateRepository base.
 */
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Models;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Queries;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.ChargifyLucidDistributor;

/// <summary>
/// Both handlers complete their work before returning and wrap the result in Task.FromResult; the
/// cancellation token is accepted but never read.
/// </summary>
public class ChargifyLucidDistributorReader : IChargifyLucidDistributorReader
{
    private readonly CentralStore store;

    public ChargifyLucidDistributorReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<ChargifyLucidDistributorModel> HandleAsync(ChargifyLucidDistributorGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ChargifyLucidDistributorModel>(store, query));

    /// <summary>
    /// The list query goes straight to LucidQuery.Find, with no fields stripped and no extra
    /// predicate, so Find applies all of its filters.
    /// </summary>
    public Task<PagedResult<ChargifyLucidDistributorModel>> HandleAsync(ChargifyLucidDistributorGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<ChargifyLucidDistributorModel>(store, query));
}

public class ChargifyLucidDistributorRepository : AggregateRepository<ChargifyLucidDistributorIdentifier, ChargifyLucidDistributorAggregate, ChargifyLucidDistributorModel>, IChargifyLucidDistributorRepository
{
    public ChargifyLucidDistributorRepository(CentralStore store)
        : base(store)
    {
    }
}
