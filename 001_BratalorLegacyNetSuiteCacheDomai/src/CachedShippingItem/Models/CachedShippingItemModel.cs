/*
 * Specializes the cached-aggregate base for ShippingItemModel and adds no members of its own.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedShippingItem.Models;

public class CachedShippingItemModel : CachedAggregateModel<ShippingItemModel>, IAggregateModel
{
}
