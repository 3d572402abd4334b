namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    /// <summary>
    /// Pairs a subscription with its metadata; Metadata may be null, and the list query treats a
    /// null as not terminated.
    /// </summary>
    public class SubscriptionWithMetadataModel
    {
        public SubscriptionModel Subscription { get; set; }
        public SubscriptionMetadataModel Metadata { get; set; }
    }
}
