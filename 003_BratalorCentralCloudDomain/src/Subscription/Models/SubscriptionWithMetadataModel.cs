/*
 * Pairs one subscription with its metadata, which is fetched separately; both halves are marked
 * Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    public class SubscriptionWithMetadataModel
    {
        [Required]
        public SubscriptionModel Subscription { get; set; }
        [Required]
        public SubscriptionMetadataModel Metadata { get; set; }
    }
}
