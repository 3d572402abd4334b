using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Backend.LegacyNetSuiteCache;

/// <summary>
/// The base of the cache readers: one collection of the cache store (loaded from the data file at start). Filters
/// that every list query carries (Ids, IsDeleted, CacheModifiedOnOrAfter on the cache entry) are applied here; each
/// reader adds its own on the cached record (Model).
/// </summary>
public abstract class CacheReader<TCached>
{
    private readonly LegacyNetSuiteCacheStore store;
    private readonly string collection;

    protected CacheReader(LegacyNetSuiteCacheStore store, string collection)
    {
        this.store = store;
        this.collection = collection;
    }

    protected Task<TCached> GetById(string id, Func<TCached, bool> match = null)
    {
        var model = store.Get($"{collection}/{id}") is { } document ? document.ToModel<TCached>() : default;
        if (model == null || (match != null && !match(model)))
            throw new ObjectNotFoundException($"{collection}/{id} was not found.");
        return Task.FromResult(model);
    }

    protected Task<PagedResult<TCached>> Find(PageParametersModel page, IEnumerable<string> ids = null, bool? isDeleted = null,
        DateTime? cacheModifiedOnOrAfter = null, Func<TCached, bool> match = null)
    {
        var matches = store.Collection(collection)
            .Where(d => ids == null || ids.Contains(d.Id))
            .Where(d => isDeleted == null || (d.Content.Value<bool?>("IsDeleted") ?? false) == isDeleted)
            .Where(d => cacheModifiedOnOrAfter == null || d.AggregateInfo?.LastModifiedDate >= cacheModifiedOnOrAfter)
            .Select(d => d.ToModel<TCached>())
            .Where(m => match == null || match(m))
            .ToList();
        var offset = int.TryParse(page?.ContinuationToken, out var start) ? start : 0;
        var max = page?.MaxItemCount ?? 100;
        return Task.FromResult(new PagedResult<TCached>
        {
            Items = matches.Skip(offset).Take(max).ToList(),
            ContinuationToken = offset + max < matches.Count ? (offset + max).ToString() : null,
            Count = matches.Count,
        });
    }

    /// <summary>A filter value that is null adds no condition.</summary>
    protected static bool Is<T>(T? wanted, T actual)
        where T : struct => wanted == null || wanted.Value.Equals(actual);

    protected static bool Is(string wanted, string actual) => wanted == null || wanted == actual;

    protected static bool In(IEnumerable<string> wanted, string actual) => wanted == null || wanted.Contains(actual);
}
