/*
 * Implements the inventory product domain's reading and saving over the shared InsightsStore.
 * Single items come from QueryFilter.GetById, lists come from InsightsReading.Find with no extra
 * filter, and writes go through AggregateRepository.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Aggregate;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Models;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.InventoryProduct;

public class InventoryProductReader : IInventoryProductReader
{
    private readonly InsightsStore store;

    public InventoryProductReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The result is computed before Task.FromResult, so a failed lookup throws from this call
    /// rather than from the awaited task.
    /// </summary>
    public Task<InventoryProductModel> HandleAsync(InventoryProductGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<InventoryProductModel>(store, query));

    /// <summary>
    /// The query is passed on as is, so paging and any filtering come entirely from
    /// InsightsReading.Find.
    /// </summary>
    public Task<PagedResult<InventoryProductModel>> HandleAsync(InventoryProductGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<InventoryProductModel>(store, query));
}

/// <summary>
/// Adds nothing to AggregateRepository apart from binding it to the store it is given.
/// </summary>
public class InventoryProductRepository : AggregateRepository<InventoryProductIdentifier, InventoryProductAggregate, InventoryProductModel>, IInventoryProductRepository
{
    public InventoryProductRepository(InsightsStore store)
        : base(store)
    {
    }
}
