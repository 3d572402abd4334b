/*
 * Binds a payment plan command to PaymentPlanIdentifier, passing the identifier, request and
 * optional user id straight to AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Commands
{
    public class PaymentPlanCommand<T> : AggregateCommand<PaymentPlanIdentifier, T>
        where T : IAggregateRequest
    {
        public PaymentPlanCommand(PaymentPlanIdentifier identifier, T request, string userId = null) : base(
            identifier, request, userId)
        {
        }
    }
}
