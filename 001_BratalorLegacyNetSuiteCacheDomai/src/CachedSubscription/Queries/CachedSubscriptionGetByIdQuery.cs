/*
 * Carries the single Id used to look up one cached subscription.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Queries;

public class CachedSubscriptionGetByIdQuery
{
    [Identifier("CachedSubscriptions")]
    public string Id { get; set; }
}
