namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    /// <summary>
    /// The software product a subscription is for, with the billing product behind it.
    /// </summary>
    public class SubscriptionSoftwareProductModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public long ChargifyProductId { get; set; }

        public string ChargifyProductHandle { get; set; }
    }
}
