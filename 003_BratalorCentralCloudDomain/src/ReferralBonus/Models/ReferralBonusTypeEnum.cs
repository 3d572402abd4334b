/*
 * Lists referral bonus kinds; LucidPurchase is its only member.
 */
namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Models
{
    public enum ReferralBonusTypeEnum
    {
        LucidPurchase
    }
}
