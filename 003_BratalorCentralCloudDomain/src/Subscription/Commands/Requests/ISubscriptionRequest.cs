using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a subscription command can carry.
    /// </summary>
    public interface ISubscriptionRequest : IAggregateRequest
    {
    }
}
