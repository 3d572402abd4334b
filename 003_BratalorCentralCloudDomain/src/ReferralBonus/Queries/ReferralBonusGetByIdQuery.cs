/*
 * Carries a single referral bonus Id, tagged with the ReferralBonuses identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Queries
{
    public class ReferralBonusGetByIdQuery
    {
        [Identifier("ReferralBonuses")]
        public string Id { get; set; }
    }
}
