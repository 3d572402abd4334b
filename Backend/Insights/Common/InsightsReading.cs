/*
 * Query helpers over the document store used by the Insights readers. Find chooses between the
 * store's own filtered, paged query and an in-memory path. The in-memory path loads the
 * collection, filters it, applies an optional extra step and then pages it. Summaries and the
 * orchestration reader use the same in-memory paging, which treats the continuation token as a
 * plain item offset.
 */
using Backend.Host;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Common;

/// <summary>Reading the Insights store by the query convention; a query with Paged = false gets every match at once.</summary>
public static class InsightsReading
{
    /// <summary>
    /// more is an extra filter or reordering applied after the query's own filters. collection
    /// overrides the collection derived from the query type.
    /// </summary>
    public static PagedResult<T> Find<T>(DocumentStore store, object query, Func<IEnumerable<T>, IEnumerable<T>> more = null, string collection = null)
    {
        collection ??= IdentifierPath.CollectionOf(query.GetType());
        // Paged is read by reflection, and only an actual false turns paging off. A missing
        // property or a null value counts as paged.
        var paged = query.GetType().GetProperty("Paged")?.GetValue(query) is not false;
        // Only when there is no extra step and paging is on can the store handle the whole query
        // itself.
        if (more == null && paged)
            return QueryFilter.Find<T>(store, query, collection);

        // Every document in the collection is loaded and turned into model JSON. It is then
        // filtered by the query's fields against type T and converted to T.
        var items = QueryFilter.Filter(store.Collection(collection).Select(d => d.ToModelJson()), query, typeof(T)).Select(StoreJson.ToObject<T>);
        if (more != null)
            items = more(items);
        var all = items.ToList();
        // When unpaged, every match comes back in one result with no continuation token.
        if (!paged)
            return new PagedResult<T> { Items = all, Count = all.Count };
        // The window comes from the query type's PageParameters property, if it has one. Without
        // it, the default window applies.
        return Page(all, (ZettaVision.CloudCore.Domain.Models.PageParametersModel)query.GetType().GetProperty("PageParameters")?.GetValue(query));
    }

    /// <summary>The stored program runs of an account (all accounts when none is given), with the date their record last changed.</summary>
    public static PagedResult<Bratalor.Insights.Cloud.Domain.ProgramRun.Models.ProgramRunBlobSummaryModel> Summaries(DocumentStore store, string collection,
        string accountId, ZettaVision.CloudCore.Domain.Models.PageParametersModel page) =>
        Page(store.Collection(collection).Where(d => accountId == null || d.Content.Value<string>("AccountId") == accountId)
            .Select(d => new Bratalor.Insights.Cloud.Domain.ProgramRun.Models.ProgramRunBlobSummaryModel
            {
                AccountId = d.Content.Value<string>("AccountId"), Id = d.Id, ETag = d.ETag, BlobLastModifiedDate = d.AggregateInfo.LastModifiedDate,
            }).ToList(), page);

    private static PagedResult<T> Page<T>(List<T> all, ZettaVision.CloudCore.Domain.Models.PageParametersModel page)
    {
        // The token is the offset written as text. A missing or non-numeric token starts at 0.
        var offset = int.TryParse(page?.ContinuationToken, out var start) ? start : 0;
        // The default page size is 100. Example: with 250 items and no token, the result holds
        // items 0 to 99 and the token "100". With token "200", it holds the last 50 and no token,
        // since 300 is not below 250.
        var max = page?.MaxItemCount ?? 100;
        return new PagedResult<T>
        {
            Items = all.Skip(offset).Take(max).ToList(),
            ContinuationToken = offset + max < all.Count ? (offset + max).ToString() : null,
            Count = all.Count,
        };
    }
}

/// <summary>The orchestration records of one kind (the collection its identifier names), as 005's orchestration models.</summary>
public abstract class InsightsOrchestrationReader<TIdentifier, TModel> : IOrchestrationSequentialReader<TModel>
    where TModel : OrchestrationModel
{
    private readonly InsightsStore store;
    /// <summary>
    /// Computed once per instance from the identifier type, so every query on one reader reads the
    /// same collection.
    /// </summary>
    private readonly string collection = IdentifierPath.CollectionOf(typeof(TIdentifier));

    protected InsightsOrchestrationReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Reads one document by collection and id. A missing document throws ObjectNotFoundException
    /// naming the path.
    /// </summary>
    public Task<TModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        var path = $"{collection}/{query.Id}";
        var model = (store.Get(path) ?? throw new ObjectNotFoundException($"{path} was not found.")).ToModel<TModel>();
        // History is kept only when the query asks for it.
        if (!query.IncludeHistory)
            model.History = null;
        return Task.FromResult(model);
    }

    public Task<PagedResult<TModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
    {
        // Passing a reordering forces the in-memory path, so the whole collection is loaded. Items
        // come out in the reverse of the order the store yields them and are paged after that.
        var result = InsightsReading.Find<TModel>(store, query, models => models.Reverse(), collection);
        // History is cleared on every item of the page regardless of the query.
        foreach (var model in result.Items)
            model.History = null;
        return Task.FromResult(result);
    }

    public Task<TModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
    {
        // Picks the record with the latest creation date. On equal dates, the one later in store
        // order wins, because OrderBy keeps ties in their original order. An empty collection
        // throws ObjectNotFoundException.
        var last = store.Collection(collection).OrderBy(d => d.AggregateInfo.CreatedDate).LastOrDefault()
            ?? throw new ObjectNotFoundException($"No {collection} yet.");
        return Task.FromResult(last.ToModel<TModel>());
    }
}
