using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    /// <summary>
    /// Validation needs both the subscription and its metadata.
    /// </summary>
    public class SubscriptionWithMetadataModel
    {
        [Required]
        public SubscriptionModel Subscription { get; set; }

        [Required]
        public SubscriptionMetadataModel Metadata { get; set; }
    }
}
