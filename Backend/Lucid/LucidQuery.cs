using Newtonsoft.Json.Linq;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid;

/// <summary>
/// What the Lucid readers share: the models of a query's collection under the query's parent (`Accounts/1/Scans`),
/// filtered by the store's convention (QueryFilter), then by the reader's own test, sorted and paged.
/// </summary>
public static class LucidQuery
{
    public static PagedResult<TModel> Find<TModel>(DocumentStore store, object query, Func<TModel, bool> where = null,
        Func<IEnumerable<TModel>, IEnumerable<TModel>> order = null, Action<TModel> map = null)
    {
        var models = Models<TModel>(store, query, map);
        if (where != null) models = models.Where(where);
        if (order != null) models = order(models);
        return Page(models.ToList(), query.GetType().GetProperty("PageParameters")?.GetValue(query) as PageParametersModel);
    }

    public static IEnumerable<TModel> Models<TModel>(DocumentStore store, object query, Action<TModel> map = null)
    {
        var parent = IdentifierPath.Of(query);
        var documents = store.Collection(IdentifierPath.CollectionOf(query.GetType()))
            .Where(d => parent.Length == 0 || parent.EndsWith('/') || d.Path.StartsWith(parent + "/"));
        return QueryFilter.Filter(documents.Select(d => d.ToModelJson()), query, typeof(TModel))
            .Select(json =>
            {
                var model = StoreJson.ToObject<TModel>(json);
                map?.Invoke(model);
                return model;
            });
    }

    /// <summary>A copy of the query without the named fields, which the reader tests itself.</summary>
    public static T Without<T>(T query, params string[] names)
    {
        var copy = JObject.FromObject(query, StoreJson.Serializer).ToObject<T>(StoreJson.Serializer);
        foreach (var name in names) typeof(T).GetProperty(name).SetValue(copy, null);
        return copy;
    }

    /// <summary>One page; the continuation token is the offset of the next page.</summary>
    public static PagedResult<T> Page<T>(IReadOnlyList<T> items, PageParametersModel page)
    {
        var offset = int.TryParse(page?.ContinuationToken, out var start) ? start : 0;
        var max = page?.MaxItemCount ?? 100;
        return new PagedResult<T>
        {
            Items = items.Skip(offset).Take(max).ToList(),
            ContinuationToken = offset + max < items.Count ? (offset + max).ToString() : null,
            Count = items.Count,
        };
    }

    public static IEnumerable<T> Sort<T, TKey>(IEnumerable<T> items, Func<T, TKey> key, bool descending) =>
        descending ? items.OrderByDescending(key) : items.OrderBy(key);

    public static DateTime Created(IAggregateModel model) => model.AggregateInfo?.CreatedDate ?? DateTime.MinValue;

    public static DateTime Modified(IAggregateModel model) => model.AggregateInfo?.LastModifiedDate ?? DateTime.MinValue;
}
