using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored referral bonus orchestration runs.
    /// </summary>
    public interface IReferralBonusOrchestrationReader : IOrchestrationSequentialReader<ReferralBonusOrchestrationModel>
    {
    }
}
