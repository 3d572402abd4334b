/*
 * Carries the payment profile id, payment token and gateway handle to switch to; none of them is
 * required.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

public class SubscriptionChangePaymentProfileRequest : ISubscriptionRequest
{
    public string PaymentProfileId { get; set; }

    public string PaymentToken { get; set; }

    public string GatewayHandle { get; set; }
}
