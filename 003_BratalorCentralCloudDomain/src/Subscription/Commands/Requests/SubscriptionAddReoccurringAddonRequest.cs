/*
 * Carries the id of the recurring addon to add to a subscription; a null id fails DataAnnotations
 * validation.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

using System.ComponentModel.DataAnnotations;

public class SubscriptionAddReoccurringAddonRequest : ISubscriptionRequest
{
    [Required]
    public string ReoccurringAddonId { get; set; }
}
