using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates referral bonus orchestration runs.
    /// </summary>
    public interface IReferralBonusOrchestrationRepository : IOrchestrationRepository<ReferralBonusOrchestrationIdentifier, ReferralBonusOrchestrationModel>
    {
    }
}
