using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the JalrezaReferralCodeSyncOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface IJalrezaReferralCodeSyncOrchestrationReader : IOrchestrationSequentialReader<JalrezaReferralCodeSyncOrchestrationModel>
    {
    }
}
