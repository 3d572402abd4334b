/*
 * Returns both subscriptions involved in an upgrade; validation requires each to be present.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    public class SubscriptionUpgradeResponseModel
    {
        [Required]
        public SubscriptionModel SourceSubscription { get; set; }

        [Required]
        public SubscriptionModel Subscription { get; set; }
    }
}
