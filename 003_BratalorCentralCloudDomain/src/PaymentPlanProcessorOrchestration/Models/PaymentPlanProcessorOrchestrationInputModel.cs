/*
 * Holds the one switch for a processor run: when true, the calculated-status pass covers all
 * payment plans rather than the CanProcess-filtered set. It starts false.
 */
using System;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Models
{
    public class PaymentPlanProcessorOrchestrationInputModel
    {
        public Boolean UpdateCalcuatedStatusesOnAllPaymentPlans { get; set; }

        public PaymentPlanProcessorOrchestrationInputModel()
        {
            UpdateCalcuatedStatusesOnAllPaymentPlans = false;
        }
    }
}
