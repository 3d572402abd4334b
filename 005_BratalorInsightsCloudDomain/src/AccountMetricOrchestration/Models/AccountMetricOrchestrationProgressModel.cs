namespace Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Models
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Defines the <see cref="AccountMetricOrchestrationProgressModel" />.
    /// </summary>
    public class AccountMetricOrchestrationProgressModel
    {
        /// <summary>
        /// Defines the Constructor.
        /// </summary>
        public AccountMetricOrchestrationProgressModel()
        {
            // The counters start at zero so a job with no progress recorded yet reports 0 of 0
            // instead of missing values.
            this.Updated = 0;
            this.Skipped = 0;
            this.Total = 0;
        }

        /// <summary>
        /// Gets or sets the <see cref="Updated" />.
        /// </summary>
        [Required]
        public int Updated { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Skipped" />.
        /// </summary>
        [Required]
        public int Skipped { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Total" />.
        /// </summary>
        [Required]
        public int Total { get; set; }
    }
}
