using Bratalor.Central.Cloud.Domain.CachedAggregate.Aggregate;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.CachedAggregate.Infrastructure
{
    /// <summary>
    /// Loads and saves cached copies: T identifies the copy, T2 is its aggregate, T3 the stored model
    /// and T4 the remote record it holds.
    /// </summary>
    public interface ICachedAggregateRepository<T, T2, T3, T4> : IAggregateRepository<T, T2, T3>
        where T : AggregateIdentifier
        where T2 : CachedAggregateAggregate<T4>
        where T3 : CachedAggregateModel<T4>
        where T4 : class
    {
    }
}
