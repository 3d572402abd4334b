/*
 * Joins a referral bonus with summaries of its CustomerId and its Referral.CustomerId. All three
 * start null-forgiven and are filled in by the query handler.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Models;

public class ReferralBonusWithDetailsModel
{
    [Required]
    public ReferralBonusModel ReferralBonus { get; set; } = null!;

    [Required]
    public CustomerSummaryModel Customer { get; set; } = null!;
    
    [Required]
    public CustomerSummaryModel ReferralCustomer { get; set; } = null!;
}
