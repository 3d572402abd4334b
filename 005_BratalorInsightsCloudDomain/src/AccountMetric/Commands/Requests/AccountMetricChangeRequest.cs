namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Commands.Requests
{
    using System;
    using System.ComponentModel.DataAnnotations;

    using Bratalor.Insights.Cloud.Domain.AccountMetric.Models;

    /// <summary>
    /// Defines the <see cref="AccountMetricChangeRequest" />
    /// </summary>
    public class AccountMetricChangeRequest : IAccountMetricRequest
    {
        /// <summary>
        /// Gets or sets the AsOf
        /// </summary>
        [Required]
        public DateTime AsOf { get; set; }

        /// <summary>
        /// Gets or sets the Professional
        /// </summary>
        public AccountMetricProfessionalModel Professional { get; set; }

        /// <summary>
        /// Gets or sets the Personal
        /// </summary>
        [Required]
        public AccountMetricPersonalModel Personal { get; set; }
    }
}
