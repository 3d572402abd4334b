/*
 * Carries the new lucid library value, with no validation attribute.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;

public class SubscriptionChangeLucidLibraryRequest : ISubscriptionRequest
{
    public string LucidLibrary { get; set; }
}
