/*
 * Empty request whose type alone marks a plan reactivation command.
 */
namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Commands.Requests
{
    public class PaymentPlanReactivateRequest : IPaymentPlanRequest
    {
    }
}
