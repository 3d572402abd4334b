/*
 * Stored referral-bonus shape returned by inserts and reader queries. The query handler reads
 * CustomerId and Referral.CustomerId from it to look up the two customers it attaches.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Models;

public class ReferralBonusModel : IAggregateModel
{
    [Required]
    public AggregateInfoModel AggregateInfo { get; set; }

    [Required]
    public ReferralBonusBonusModel Bonus { get; set; }

    [Required]
    public string CustomerId { get; set; }

    [Required]
    public string ETag { get; set; }

    [Required]
    public string Id { get; set; }

    [Required]
    public ReferralBonusReferralModel Referral { get; set; }

    [Required]
    public ReferralBonusTypeEnum Type { get; set; }
}
