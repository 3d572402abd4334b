using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a referral bonus orchestration command can carry.
    /// </summary>
    public interface IReferralBonusOrchestrationRequest : IOrchestrationRequest
    {
    }
}
