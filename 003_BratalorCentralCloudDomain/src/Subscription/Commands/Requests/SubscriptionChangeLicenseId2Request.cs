/*
 * Carries the second license id to set, with no validation attribute.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

public class SubscriptionChangeLicenseId2Request : ISubscriptionRequest
{
    public string LicenseId2 { get; set; }
}
