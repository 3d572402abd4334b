using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a payment plan command can carry.
    /// </summary>
    public interface IPaymentPlanRequest : IAggregateRequest
    {
    }
}
