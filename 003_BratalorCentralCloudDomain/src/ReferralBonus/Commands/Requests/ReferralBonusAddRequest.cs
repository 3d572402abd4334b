/*
 * Request for adding a referral bonus, carrying the customer id, the bonus and referral models and
 * the type. Each property is marked Required for data-annotation validation, and the aggregate
 * separately rejects a null bonus, a null referral or an empty customer id.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Commands.Requests;

public class ReferralBonusAddRequest : IReferralBonusRequest, IAggregateRequest
{
    [Required]
    public ReferralBonusBonusModel Bonus { get; set; }

    [Required]
    public string CustomerId { get; set; }

    [Required]
    public ReferralBonusReferralModel Referral { get; set; }

    [Required]
    public ReferralBonusTypeEnum Type { get; set; }
}
