/*
 * Holds the same three counts as the process result (completed, skipped and error), each starting
 * at zero, for reporting a run's progress on its orchestration model.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Models
{
    public class PaymentPlanProcessorOrchestrationProgressModel
    {
        [Required]
        public Int32 CompletedCount { get; set; }
        [Required]
        public Int32 SkippedCount { get; set; }
        [Required]
        public Int32 ErrorCount { get; set; }
        public PaymentPlanProcessorOrchestrationProgressModel()
        {
            CompletedCount = 0;
            SkippedCount = 0;
            ErrorCount = 0;
        }
    }
}
