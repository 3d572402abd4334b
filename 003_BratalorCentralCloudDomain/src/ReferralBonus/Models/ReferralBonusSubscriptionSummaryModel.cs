/*
 * Subscription summary holding a summed bonus amount and a bonus count.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Models;

public class ReferralBonusSubscriptionSummaryModel
{
    [Required]
    public decimal TotalBonusAmount { get; set; }

    [Required]
    public int Count { get; set; }
}
