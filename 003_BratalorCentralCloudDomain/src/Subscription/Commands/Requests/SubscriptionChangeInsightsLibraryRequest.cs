/*
 * Carries the new insights library value, with no validation attribute.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

public class SubscriptionChangeInsightsLibraryRequest : ISubscriptionRequest
{
    public string InsightsLibrary { get; set; }
}
