namespace Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Models
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Defines the <see cref="AccountMetricBatchResultModel" />.
    /// </summary>
    public class AccountMetricBatchResultModel
    {
        /// <summary>
        /// Defines the Constructor.
        /// </summary>
        public AccountMetricBatchResultModel()
        {
            // The counters start at zero, so an empty or missing id list returns a valid all-zero
            // result.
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
