/*
 * Carries the split combo flag; false passes the required check just as true does.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

using System.ComponentModel.DataAnnotations;

public class SubscriptionChangeSplitComboRequest : ISubscriptionRequest
{
    [Required]
    public bool SplitCombo { get; set; }
}
