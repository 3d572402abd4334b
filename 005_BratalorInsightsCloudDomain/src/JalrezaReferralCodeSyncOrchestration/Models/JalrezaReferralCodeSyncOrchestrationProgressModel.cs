namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Models
{
    /// <summary>
    /// Oh sreferralcode sync orchestration progress model.
    /// </summary>
    public class JalrezaReferralCodeSyncOrchestrationProgressModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JalrezaReferralCodeSyncOrchestrationProgressModel"/> class.
        /// </summary>
        public JalrezaReferralCodeSyncOrchestrationProgressModel()
        {
            // Starts at zero, so a run that has not yet reported progress shows a count of 0, not
            // a missing value.
            Total = 0;
        }

        /// <summary>
        /// Gets or sets the total.
        /// </summary>
        public int Total { get; set; }
    }
}
