/*
 * Carries only the Id of the payment plan to fetch with its details.
 */
namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Queries
{
    public class PaymentPlanGetByIdWithDetailsQuery
    {
        public string Id { get; set; }
    }
}
