namespace Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Commands.Requests
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Defines the <see cref="AccountMetricOrchestrationProcessBatchRequest" />.
    /// </summary>
    public class AccountMetricOrchestrationProcessBatchRequest : IAccountMetricOrchestrationRequest
    {
        /// <summary>
        /// Gets or sets the <see cref="AccountMetricIds" />.
        /// </summary>
        [Required]
        public IEnumerable<string> AccountMetricIds { get; set; }
    }
}
