namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Queries
{
    /// <summary>
    /// Asks for the Compass imports of one subscription.
    /// </summary>
    public class SubscriptionCompassImportGetBySubscriptionIdQuery
    {
        public string? SubscriptionId { get; set; }
    }
}
