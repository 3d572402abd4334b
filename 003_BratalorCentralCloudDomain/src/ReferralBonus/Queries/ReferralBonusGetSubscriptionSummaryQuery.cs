/*
 * Carries the bonus subscription Id, which the Required data annotation marks as mandatory.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Queries
{
    public class ReferralBonusGetSubscriptionSummaryQuery
    {
        [Required]
        public string BonusSubscriptionId { get; set; }
    }
}
