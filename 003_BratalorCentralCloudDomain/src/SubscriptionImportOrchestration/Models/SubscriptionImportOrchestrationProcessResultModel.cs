/*
 * Result of one processing step of a subscription import orchestration. It holds completed,
 * skipped and error counts, the last checked modified date, the check start and a HasMore flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models
{
    public class SubscriptionImportOrchestrationProcessResultModel
    {
        /// <summary>
        /// Counters start at zero and HasMore starts as false, so a step that sets nothing reports
        /// an empty result with no further work.
        /// </summary>
        public SubscriptionImportOrchestrationProcessResultModel()
        {
            CompletedCount = 0;
            ErrorCount = 0;
            SkippedCount = 0;
            HasMore = false;
        }

        [Required]
        public int CompletedCount { get; set; }
        [Required]
        public int SkippedCount { get; set; }
        [Required]
        public int ErrorCount { get; set; }
        public DateTime? LastCheckedLastModifiedDate { get; set; }
        public DateTime? CheckOnOrAfter { get; set; }
        public bool HasMore { get; set; }
    }
}
