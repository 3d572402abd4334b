/*
 * Carries one referral bonus Id, marked mandatory by the Required data annotation.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Queries
{
    public class ReferralBonusGetByIdWithDetailsQuery
    {
        [Required]
        public string Id { get; set; }
    }
}
