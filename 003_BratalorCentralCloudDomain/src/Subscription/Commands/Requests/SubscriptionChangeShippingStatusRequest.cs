/*
 * Carries the new shipping status as free text, with no validation attribute.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

public class SubscriptionChangeShippingStatusRequest : ISubscriptionRequest
{
    public string ShippingStatus { get; set; }
}
