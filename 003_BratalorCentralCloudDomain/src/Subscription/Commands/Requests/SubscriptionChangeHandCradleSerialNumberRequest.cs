/*
 * Carries the new hand cradle serial number, with no validation attribute.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

public class SubscriptionChangeHandCradleSerialNumberRequest : ISubscriptionRequest
{
    public string HandCradleSerialNumber { get; set; }
}
