/*
 * Empty request whose type alone marks a process command for a plan.
 */
namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Commands.Requests
{
    public class PaymentPlanProcessRequest : IPaymentPlanRequest
    {
    }
}
