/*
 * Serves Chargify balance products from the CentralStore. The reader answers by-id and list
 * queries, and the repository persists their aggregates through the generic AggregateRepository
 * base.
 */
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Models;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Queries;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.ChargifyBalanceProduct;

/// <summary>
/// Both handlers do their work synchronously and wrap the result in Task.FromResult, so the
/// returned task is already complete and the cancellation token is never read.
/// </summary>
public class ChargifyBalanceProductReader : IChargifyBalanceProductReader
{
    private readonly CentralStore store;

    public ChargifyBalanceProductReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<ChargifyBalanceProductModel> HandleAsync(ChargifyBalanceProductGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ChargifyBalanceProductModel>(store, query));

    /// <summary>
    /// The list query goes to LucidQuery.Find unchanged and with no extra predicate, so every
    /// filter it carries is left to Find.
    /// </summary>
    public Task<PagedResult<ChargifyBalanceProductModel>> HandleAsync(ChargifyBalanceProductGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<ChargifyBalanceProductModel>(store, query));
}

public class ChargifyBalanceProductRepository : AggregateRepository<ChargifyBalanceProductIdentifier, ChargifyBalanceProductAggregate, ChargifyBalanceProductModel>, IChargifyBalanceProductRepository
{
    public ChargifyBalanceProductRepository(CentralStore store)
        : base(store)
    {
    }
}
