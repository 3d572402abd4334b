/*
 * Carries a whole payment plan model for updating its metadata calculated status.
 */
using Bratalor.Central.Cloud.Domain.PaymentPlan.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Commands.Requests
{
    public class PaymentPlanUpdateMetadataCalculatedStatusRequest : IPaymentPlanRequest
    {
        public PaymentPlanModel PaymentPlan { get; set; }
    }
}
