/*
 * Subscription frequencies counting up from Monthly = 1, so Weekly is 5.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Models
{
    public enum SubscriptionFrequencyEnum
    {
        Monthly = 1,
        SemiAnnually,
        Annually,
        Quarterly,
        Weekly
    }
}
