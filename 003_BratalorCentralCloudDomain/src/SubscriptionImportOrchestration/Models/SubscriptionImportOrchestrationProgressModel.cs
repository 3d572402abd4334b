/*
 * Running totals for an orchestration run. It holds the same counters and dates as the process
 * result model, but has no HasMore flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models
{
    public class SubscriptionImportOrchestrationProgressModel
    {
        /// <summary>
        /// All three counters start at zero, and both dates stay null until they are set.
        /// </summary>
        public SubscriptionImportOrchestrationProgressModel()
        {
            CompletedCount = 0;
            SkippedCount = 0;
            ErrorCount = 0;
        }

        [Required]
        public int CompletedCount { get; set; }
        [Required]
        public int SkippedCount { get; set; }
        [Required]
        public int ErrorCount { get; set; }
        public DateTime? LastCheckedLastModifiedDate { get; set; }
        public DateTime? CheckOnOrAfter { get; set; }
    }
}
