/*
 * Wraps an ItemModel in the shared CachedAggregateModel base, like the other cached aggregates.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Models
{
    public class CachedItemModel : CachedAggregateModel<ItemModel>, IAggregateModel
    {
    }
}
