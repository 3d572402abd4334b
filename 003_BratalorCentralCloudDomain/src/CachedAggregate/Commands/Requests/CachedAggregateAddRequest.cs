/*
 * Request carrying the model that becomes a new cached aggregate's first copy.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CachedAggregate.Commands.Requests
{
    public class CachedAggregateAddRequest<T> : ICachedAggregateRequest
        where T : class
    {
        public T Model { get; set; }
    }
}
