/*
 * Referral data with a customer id and a registration id, both marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Models;

public class ReferralBonusReferralModel
{
    [Required]
    public string CustomerId { get; set; }

    [Required]
    public string RegistrationId { get; set; }
}
