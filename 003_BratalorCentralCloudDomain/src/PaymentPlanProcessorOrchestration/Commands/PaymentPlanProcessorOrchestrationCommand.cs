/*
 * Pairs an orchestration identifier with a request for the processor orchestration. The constraint
 * allows only IAggregateRequest types, and both values go straight to AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Commands
{
    public class PaymentPlanProcessorOrchestrationCommand<T> : AggregateCommand<PaymentPlanProcessorOrchestrationIdentifier, T> where T : IAggregateRequest
    {
        public PaymentPlanProcessorOrchestrationCommand(PaymentPlanProcessorOrchestrationIdentifier identifier, T request) : base(identifier, request)
        {
        }
    }
}
