namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Models
{
    /// <summary>
    /// We intentially have no unknown status to do a tinderbox
    /// when someone load a model that hasn't set status.
    /// </summary>
    public enum SubscriptionStatusEnum
    {
        /// <summary>
        /// Starts at 1, so an unset status reads as 0, which no name matches.
        /// </summary>
        Subscribed = 1,
        Unsubscribed = 2
    }
}
