/*
 * Pairs a payment profile with whether any active subscription uses its card.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.PaymentProfile.Models;

public class PaymentProfileWithDetailsModel
{
    [Required]
    public PaymentProfileModel PaymentProfile { get; set; }

    [Required]
    public bool UsedInActiveSubscription { get; set; }
}
