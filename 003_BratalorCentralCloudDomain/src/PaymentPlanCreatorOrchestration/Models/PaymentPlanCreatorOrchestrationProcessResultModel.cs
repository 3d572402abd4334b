/*
 * Counts of completed, skipped and errored items from a processing pass, each starting at zero,
 * plus an optional last-checked last-modified date that stays null until assigned.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models
{
    public class PaymentPlanCreatorOrchestrationProcessResultModel
    {
        public PaymentPlanCreatorOrchestrationProcessResultModel()
        {
            CompletedCount = 0;
            ErrorCount = 0;
            SkippedCount = 0;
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
