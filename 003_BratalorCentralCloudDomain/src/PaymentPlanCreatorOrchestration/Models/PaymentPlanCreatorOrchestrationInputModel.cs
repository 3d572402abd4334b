/*
 * Input for one orchestration run that also counts as an aggregate request; its optional
 * CheckOnOrAfter date stays null unless set.
 */
using System;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models
{
    public class PaymentPlanCreatorOrchestrationInputModel : IAggregateRequest
    {
        public PaymentPlanCreatorOrchestrationInputModel()
        {
            // Nothing
        }

        public DateTime? CheckOnOrAfter { get; set; }
    }
}
