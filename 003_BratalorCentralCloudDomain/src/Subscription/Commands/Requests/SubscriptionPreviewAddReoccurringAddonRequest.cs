/*
 * Carries the id of a recurring addon whose addition is only previewed; a null id fails
 * validation.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

using System.ComponentModel.DataAnnotations;

public class SubscriptionPreviewAddReoccurringAddonRequest : ISubscriptionRequest
{
    [Required]
    public string ReoccurringAddonId { get; set; }
}
