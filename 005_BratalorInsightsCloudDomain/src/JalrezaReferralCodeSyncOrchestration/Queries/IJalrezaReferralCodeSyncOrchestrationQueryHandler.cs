using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Queries
{
    /// <summary>
    /// The shared orchestration queries for the JalrezaReferralCodeSyncOrchestration runs.
    /// </summary>
    public interface IJalrezaReferralCodeSyncOrchestrationQueryHandler : IOrchestrationQueryHandler<JalrezaReferralCodeSyncOrchestrationModel>
    {
    }
}
