using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Models
{
    /// <summary>
    /// Oh sreferralcode sync orchestration model.
    /// </summary>
    public class JalrezaReferralCodeSyncOrchestrationModel : OrchestrationModel
    {
        /// <summary>
        /// Gets or sets the progress.
        /// </summary>
        public JalrezaReferralCodeSyncOrchestrationProgressModel Progress { get; set; }
    }
}
