using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Aggregate;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Infrastructure
{
    /// <summary>
    /// Loads and saves referral bonus import aggregates.
    /// </summary>
    public interface IReferralBonusImportRepository : IAggregateRepository<ReferralBonusImportIdentifier, ReferralBonusImportAggregate, ReferralBonusImportModel>
    {
    }
}
