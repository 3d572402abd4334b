/*
 * Base class for cache entries that wrap an aggregate model of type T with the entry's own id,
 * ETag, aggregate info and deletion flag.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;

public abstract class CachedAggregateModel<T> : ICachedAggregateModel<T>
    where T : IAggregateModel
{
    protected CachedAggregateModel()
    {
        // New entries start as not deleted until a caller sets the flag.
        IsDeleted = false;
    }

    public string Id { get; set; }

    public string? ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public T Model { get; set; }

    public bool IsDeleted { get; set; }
}
