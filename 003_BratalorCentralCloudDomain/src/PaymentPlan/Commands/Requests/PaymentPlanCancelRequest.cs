/*
 * Carries no data, so the cancel command is conveyed by its type alone.
 */
namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Commands.Requests
{
    public class PaymentPlanCancelRequest : IPaymentPlanRequest
    {
    }
}
