/*
 * Serves Chargify Compass5 products out of the CentralStore. The reader resolves single-id and
 * list queries, while the repository stores their aggregates through the shared
 * AggregateRepository base.
 */
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Models;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Queries;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.ChargifyCompass5Product;

/// <summary>
/// Each handler runs synchronously and returns a completed task through Task.FromResult, so
/// cancellation cannot interrupt it.
/// </summary>
public class ChargifyCompass5ProductReader : IChargifyCompass5ProductReader
{
    private readonly CentralStore store;

    public ChargifyCompass5ProductReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<ChargifyCompass5ProductModel> HandleAsync(ChargifyCompass5ProductGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ChargifyCompass5ProductModel>(store, query));

    /// <summary>
    /// The entire query reaches LucidQuery.Find as given; this reader adds no filtering of its own,
    /// so whatever the query specifies is handled there.
    /// </summary>
    public Task<PagedResult<ChargifyCompass5ProductModel>> HandleAsync(ChargifyCompass5ProductGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<ChargifyCompass5ProductModel>(store, query));
}

public class ChargifyCompass5ProductRepository : AggregateRepository<ChargifyCompass5ProductIdentifier, ChargifyCompass5ProductAggregate, ChargifyCompass5ProductModel>, IChargifyCompass5ProductRepository
{
    public ChargifyCompass5ProductRepository(CentralStore store)
        : base(store)
    {
    }
}
