using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the JalrezaReferralCodeSyncOrchestration runs.
    /// </summary>
    public interface IJalrezaReferralCodeSyncOrchestrationRepository : IOrchestrationSequentialRepository<JalrezaReferralCodeSyncOrchestrationIdentifier, JalrezaReferralCodeSyncOrchestrationModel>
    {
    }
}
