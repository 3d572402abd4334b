/*
 * Binds an aggregate command to subscription identifiers, accepting any IAggregateRequest and
 * passing an optional user id, null by default, to the base.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Subscription.Commands
{
    public class SubscriptionCommand<T> : AggregateCommand<SubscriptionIdentifier, T> where T : IAggregateRequest
    {
        public SubscriptionCommand(SubscriptionIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
