/*
 * Bonus data. The constructor defaults Currency to "USD", so a caller that never sets it still
 * passes the value object's currency check.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Models;

public class ReferralBonusBonusModel
{
    public ReferralBonusBonusModel()
    {
        Currency = "USD";
    }

    [Required]
    public decimal Amount { get; set; }
    [Required]
    public DateTime Date { get; set; }
    [Required]
    public string SubscriptionId { get; set; }
    
    [Required]
    public string Currency { get; set; }
}
