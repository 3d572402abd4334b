using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CachedAggregate.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a cached aggregate command can carry.
    /// </summary>
    public interface ICachedAggregateRequest : IAggregateRequest
    {
    }
}
