/*
 * Carries the optional input for a process command. When Input is null, the handler runs the
 * filtered second-pass query.
 */
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Commands.Requests
{
    public class PaymentPlanProcessorOrchestrationProcessRequest : IPaymentPlanProcessorOrchestrationRequest
    {
        public PaymentPlanProcessorOrchestrationInputModel Input { get; set; }
    }
}
