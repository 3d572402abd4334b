using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a JalrezaReferralCodeSyncOrchestrationCommand can carry.
    /// </summary>
    public interface IJalrezaReferralCodeSyncOrchestrationRequest : IAggregateRequest
    {
    }
}
