namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    /// <summary>
    /// What adding a reoccurring add-on to a subscription would cost.
    /// </summary>
    public class SubscriptionPreviewAddReoccurringAddonResponse
    {
    }
}
