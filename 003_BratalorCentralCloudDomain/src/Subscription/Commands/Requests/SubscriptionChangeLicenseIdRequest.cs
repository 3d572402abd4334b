/*
 * Carries the license id to set, with no validation attribute.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

public class SubscriptionChangeLicenseIdRequest : ISubscriptionRequest
{
    public string LicenseId { get; set; }
}
