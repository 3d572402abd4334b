/*
 * Pairs a recurring add-on id with its price.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    public class SubscriptionReoccurringAddonModel
    {
        public string Id { get; set; }

        public decimal Price { get; set; }
    }
}
