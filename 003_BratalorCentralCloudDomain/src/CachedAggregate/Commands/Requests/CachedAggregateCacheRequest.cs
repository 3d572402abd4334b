/*
 * Empty request; the handler fetches the model itself and then changes or adds.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CachedAggregate.Commands.Requests
{
    public class CachedAggregateCacheRequest : ICachedAggregateRequest
    {
    }
}
