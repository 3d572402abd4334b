/*
 * Wraps an orchestration identifier and a request, which must be an aggregate request, into an
 * aggregate command, passing null as the base constructor's third argument.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Commands
{
    public class PaymentPlanCreatorOrchestrationCommand<T> : AggregateCommand<PaymentPlanCreatorOrchestrationIdentifier, T>
        where T : IAggregateRequest
    {
        public PaymentPlanCreatorOrchestrationCommand(PaymentPlanCreatorOrchestrationIdentifier identifier, T request)
            : base(identifier, request, null)
        {
            // Nothing
        }
    }
}
