using Bratalor.Central.Cloud.Domain.ReferralBonus.Aggregate;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Infrastructure
{
    /// <summary>
    /// Loads and saves referral bonus aggregates.
    /// </summary>
    public interface IReferralBonusRepository : IAggregateRepository<ReferralBonusIdentifier, ReferralBonusAggregate, ReferralBonusModel>
    {
    }
}
