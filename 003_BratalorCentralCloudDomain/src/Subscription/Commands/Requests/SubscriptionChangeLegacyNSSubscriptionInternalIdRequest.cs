/*
 * Carries the legacy internal subscription id to set; a null value fails the required check.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

using System.ComponentModel.DataAnnotations;

public class SubscriptionChangeLegacyNSSubscriptionInternalIdRequest : ISubscriptionRequest
{
    [Required]
    public string LegacyNSSubscriptionInternalId { get; set; }
}
