/*
 * Extends the shared orchestration model with completed, skipped and error counts for a processor
 * run.
 */
using System;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Models
{
    public class PaymentPlanProcessorOrchestrationModel : OrchestrationModel
    {
        public PaymentPlanProcessorOrchestrationProgressModel Progress { get; set; }
    }
}
