/*
 * Carries no fields; the request type alone names the reactivate operation.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

public class SubscriptionReactivateRequest : ISubscriptionRequest
{
}
