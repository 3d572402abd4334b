/*
 * Running tally of completed, skipped and errored items, each starting at zero, plus an optional
 * last-checked last-modified date; it has the same shape as the process result model.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models
{
    public class PaymentPlanCreatorOrchestrationProgressModel
    {
        public PaymentPlanCreatorOrchestrationProgressModel()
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
    }
}
