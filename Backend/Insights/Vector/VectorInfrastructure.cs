/*
 * Reads and stores vectors, records carrying two item ids, Item1Id and Item2Id, in InsightsStore.
 * By-id reads go through QueryFilter.GetById. List reads pass InsightsReading.Find a filter that
 * keeps a vector when either of its item ids satisfies every filter the query sets (ItemId,
 * ItemIds, ItemIdPrefixes), and null filters add no condition. Because the filters are joined by
 * &&, ItemIds ["a","b"] with ItemIdPrefixes ["x"] keeps nothing. The repository is a plain
 * AggregateRepository.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Vector.Aggregate;
using Bratalor.Insights.Cloud.Domain.Vector.Commands;
using Bratalor.Insights.Cloud.Domain.Vector.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Vector.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Vector.Models;
using Bratalor.Insights.Cloud.Domain.Vector.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Vector;

public class VectorReader : IVectorReader
{
    private readonly InsightsStore store;

    public VectorReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The by-id lookup applies none of the item filters used by the list query.
    /// </summary>
    public Task<VectorModel> HandleAsync(VectorGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<VectorModel>(store, query));

    /// <summary>The vectors with an item (either end) that is ItemId, one of ItemIds, or starts with one of ItemIdPrefixes.</summary>
    public Task<PagedResult<VectorModel>> HandleAsync(VectorGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<VectorModel>(store, query, all => all.Where(v => new[] { v.Item1Id, v.Item2Id }.Any(i =>
            (query.ItemId == null || i == query.ItemId) && (query.ItemIds == null || query.ItemIds.Contains(i))
            && (query.ItemIdPrefixes == null || query.ItemIdPrefixes.Any(p => i.StartsWith(p)))))));
}

public class VectorRepository : AggregateRepository<VectorIdentifier, VectorAggregate, VectorModel>, IVectorRepository
{
    public VectorRepository(InsightsStore store)
        : base(store)
    {
    }
}
