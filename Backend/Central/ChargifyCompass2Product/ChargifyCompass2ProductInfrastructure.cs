/*
 * Reads and persists Chargify Compass2 products held in the CentralStore. A reader handles lookups
 * by id and list queries, and a repository built on AggregateRepository saves their aggregates.
 */
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Models;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Queries;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.ChargifyCompass2Product;

/// <summary>
/// The two handlers finish their lookup before returning and hand back a task that has already
/// completed; the cancellation token plays no part.
/// </summary>
public class ChargifyCompass2ProductReader : IChargifyCompass2ProductReader
{
    private readonly CentralStore store;

    public ChargifyCompass2ProductReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<ChargifyCompass2ProductModel> HandleAsync(ChargifyCompass2ProductGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ChargifyCompass2ProductModel>(store, query));

    /// <summary>
    /// Unlike readers that strip fields with LucidQuery.Without, this one passes the whole query to
    /// Find with no predicate of its own.
    /// </summary>
    public Task<PagedResult<ChargifyCompass2ProductModel>> HandleAsync(ChargifyCompass2ProductGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<ChargifyCompass2ProductModel>(store, query));
}

public class ChargifyCompass2ProductRepository : AggregateRepository<ChargifyCompass2ProductIdentifier, ChargifyCompass2ProductAggregate, ChargifyCompass2ProductModel>, IChargifyCompass2ProductRepository
{
    public ChargifyCompass2ProductRepository(CentralStore store)
        : base(store)
    {
    }
}
