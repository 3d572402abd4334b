/*
 * Holds the Id and name of the item a subscription refers to.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Models;

public class SubscriptionItemModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}
