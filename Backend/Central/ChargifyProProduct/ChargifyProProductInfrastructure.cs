/*
 * Serves Chargify Pro products from the CentralStore. A reader answers lookups by id and list
 * queries, and a repository persists the product aggregates through the generic
 * AggregateRepository base.
 */
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Models;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Queries;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.ChargifyProProduct;

/// <summary>
/// Both handlers wrap their results in Task.FromResult after doing the work synchronously, so each
/// returned task is already finished and the token is never read.
/// </summary>
public class ChargifyProProductReader : IChargifyProProductReader
{
    private readonly CentralStore store;

    public ChargifyProProductReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<ChargifyProProductModel> HandleAsync(ChargifyProProductGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ChargifyProProductModel>(store, query));

    /// <summary>
    /// The whole list query is passed on unchanged and without a predicate, so only LucidQuery.Find
    /// decides which products match.
    /// </summary>
    public Task<PagedResult<ChargifyProProductModel>> HandleAsync(ChargifyProProductGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<ChargifyProProductModel>(store, query));
}

public class ChargifyProProductRepository : AggregateRepository<ChargifyProProductIdentifier, ChargifyProProductAggregate, ChargifyProProductModel>, IChargifyProProductRepository
{
    public ChargifyProProductRepository(CentralStore store)
        : base(store)
    {
    }
}
