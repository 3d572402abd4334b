/*
 * Carries no fields; the request type alone names the operation.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

public class SubscriptionReleaseProLicenseRequest : ISubscriptionRequest
{
}
