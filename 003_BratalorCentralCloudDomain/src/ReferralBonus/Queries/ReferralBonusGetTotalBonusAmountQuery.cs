/*
 * Reuses the list query's filters, creating Query in the constructor so it is never initially
 * null.
 */
namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Queries
{
    public class ReferralBonusGetTotalBonusAmountQuery
    {
        public ReferralBonusGetAllQuery Query { get; set; }

        public ReferralBonusGetTotalBonusAmountQuery()
        {
            Query = new ReferralBonusGetAllQuery();
        }
    }
}
