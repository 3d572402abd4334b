using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Commands.Requests
{
    /// <summary>
    /// Sent to start the jalreza referral code sync orchestration
    /// </summary>
    public class JalrezaReferralCodeSyncOrchestrationProcessRequest : IJalrezaReferralCodeSyncOrchestrationRequest
    {

    }
}
