/*
 * Tallies one processing run. Each plan from the first pass adds one to exactly one of the three
 * counts, and all three start at zero.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Models
{
    public class PaymentPlanProcessorOrchestrationProcessResultModel
    {
        [Required]
        public Int32 CompletedCount { get; set; }
        [Required]
        public Int32 SkippedCount { get; set; }
        [Required]
        public Int32 ErrorCount { get; set; }
        public PaymentPlanProcessorOrchestrationProcessResultModel()
        {
            CompletedCount = 0;
            ErrorCount = 0;
            SkippedCount = 0;
        }
    }
}
