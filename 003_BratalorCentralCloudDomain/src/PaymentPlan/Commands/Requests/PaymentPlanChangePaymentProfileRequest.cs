/*
 * Holds a payment profile id, payment token and gateway handle for a profile change, typed as a
 * subscription request.
 */
using Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Commands.Requests
{
    public class PaymentPlanChangePaymentProfileRequest : ISubscriptionRequest
    {
        public string PaymentProfileId { get; set; }
        public string PaymentToken { get; set; }
        public string GatewayHandle { get; set; }
    }
}
