/*
 * Loads, filters, sorts and pages documents for Central's readers, all in memory. Find runs
 * Models, then the optional where test and order, then Of. Models works on a JSON round-trip copy
 * of the query, so clearing fields never changes the caller's object.
 */
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.SetupOrchestration;

/// <summary>
/// What Central's readers share: the models of a query's collection filtered by the store's convention (QueryFilter),
/// less the fields the reader tests itself, then by the reader's own test, sorted and paged.
/// </summary>
public static class CentralPage
{
    public static PagedResult<TModel> Find<TModel>(DocumentStore store, object query, Func<TModel, bool> where = null,
        Func<IEnumerable<TModel>, IEnumerable<TModel>> order = null, params string[] own)
    {
        var models = Models<TModel>(store, query, own);
        if (where != null) models = models.Where(where);
        if (order != null) models = order(models);
        // The page parameters are found by reflection on a property named PageParameters. A query
        // without one is paged with the defaults of Of.
        return Of(models.ToList(), query.GetType().GetProperty("PageParameters")?.GetValue(query) as ZettaVision.CloudCore.Domain.Models.PageParametersModel);
    }

    public static IEnumerable<TModel> Models<TModel>(DocumentStore store, object query, params string[] own)
    {
        var filter = Newtonsoft.Json.Linq.JObject.FromObject(query, StoreJson.Serializer).ToObject(query.GetType(), StoreJson.Serializer);
        // Paged is cleared along with the own names, and a name with no matching property is
        // skipped.
        foreach (var name in own.Append("Paged")) filter.GetType().GetProperty(name)?.SetValue(filter, null);
        // The collection is chosen from the query's type, not from TModel.
        var documents = store.Collection(IdentifierPath.CollectionOf(query.GetType())).Select(d => d.ToModelJson());
        return QueryFilter.Filter(documents, filter, typeof(TModel)).Select(StoreJson.ToObject<TModel>).ToList();
    }

    /// <summary>The model at the query's path, or null.</summary>
    public static TModel GetOrNull<TModel>(DocumentStore store, object query) =>
        store.Get(IdentifierPath.Of(query)) is { } document ? document.ToModel<TModel>() : default;

    public static PagedResult<T> Of<T>(IReadOnlyList<T> items, ZettaVision.CloudCore.Domain.Models.PageParametersModel page)
    {
        // Without a page, or with a token that is not an integer, paging starts at 0. For example,
        // 250 items with token "200" and max 100 give items 200 to 249 and no next token, because
        // 300 is not below 250.
        var offset = int.TryParse(page?.ContinuationToken, out var start) ? start : 0;
        // Count is the total before paging, not the page size.
        var max = page?.MaxItemCount ?? 100;
        return new PagedResult<T>
        {
            Items = items.Skip(offset).Take(max).ToList(),
            ContinuationToken = offset + max < items.Count ? (offset + max).ToString() : null,
            Count = items.Count,
        };
    }
}
