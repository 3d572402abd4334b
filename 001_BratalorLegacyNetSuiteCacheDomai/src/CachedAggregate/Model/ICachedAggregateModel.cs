/*
 * Contract shared by cache entries: the wrapped model of type T, plus aggregate info, ETag and a
 * deletion flag.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;

public interface ICachedAggregateModel<T>
    where T : IAggregateModel
{
    AggregateInfoModel AggregateInfo { get; set; }

    string ETag { get; set; }

    bool IsDeleted { get; set; }

    T Model { get; set; }
}
