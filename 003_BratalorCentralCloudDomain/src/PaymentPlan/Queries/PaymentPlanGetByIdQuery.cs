/*
 * Carries only the Id of the payment plan to fetch.
 */
namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Queries
{
    public class PaymentPlanGetByIdQuery
    {
        public string Id { get; set; }
    }
}
