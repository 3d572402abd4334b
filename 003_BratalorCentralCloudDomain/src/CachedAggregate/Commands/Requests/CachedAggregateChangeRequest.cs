/*
 * Request carrying a model that replaces an existing cached aggregate's model in full.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CachedAggregate.Commands.Requests
{
    public class CachedAggregateChangeRequest<T> : ICachedAggregateRequest
        where T : class
    {
        public T Model { get; set; }
    }
}
