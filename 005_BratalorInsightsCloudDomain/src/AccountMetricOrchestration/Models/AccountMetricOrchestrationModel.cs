namespace Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Models
{
    using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

    /// <summary>
    /// Defines the <see cref="AccountMetricOrchestrationModel" />.
    /// </summary>
    public class AccountMetricOrchestrationModel : OrchestrationModel
    {
        /// <summary>
        /// Gets or sets the <see cref="Progress" />.
        /// </summary>
        public AccountMetricOrchestrationProgressModel Progress { get; set; }
    }
}
