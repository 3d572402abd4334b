/*
 * Specializes the cached-aggregate base for SubscriptionModel and adds no members of its own.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Models;

public class CachedSubscriptionModel : CachedAggregateModel<SubscriptionModel>, IAggregateModel
{
}
