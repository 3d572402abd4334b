/*
 * Wraps the list query's filters, creating Query in the constructor so it starts non-null.
 */
namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Queries
{
    public class ReferralBonusGetAllWithDetailsQuery
    {
        public ReferralBonusGetAllQuery Query { get; set; }

        public ReferralBonusGetAllWithDetailsQuery()
        {
            Query = new ReferralBonusGetAllQuery();
        }
    }
}
