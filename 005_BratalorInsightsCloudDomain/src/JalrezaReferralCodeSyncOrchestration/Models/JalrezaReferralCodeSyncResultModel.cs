namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Models
{
    /// <summary>
    /// Oh sreferralcode sync result model.
    /// </summary>
    public class JalrezaReferralCodeSyncResultModel
    {
        /// <summary>
        /// Inializes a new instance of the <see cref="JalrezaReferralCodeSyncResultModel"/> class.
        /// </summary>
        public JalrezaReferralCodeSyncResultModel()
        {
            // Starts at zero, so an empty sync reports a total of 0.
            Total = 0;
        }

        /// <summary>
        /// Gets or sets the total.
        /// </summary>
        public int Total { get; set; }
    }
}
