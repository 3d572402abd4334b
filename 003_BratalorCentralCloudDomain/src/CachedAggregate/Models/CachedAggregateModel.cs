/*
 * Read model of a cached aggregate: the aggregate's id, ETag and aggregate info, plus the cached
 * model of type T.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.CachedAggregate.Models
{
    public abstract class CachedAggregateModel<T> :
        IAggregateModel
        where T : class
    {
        /// <inheritdoc />
        public string Id { get; set; }

        /// <inheritdoc />
        public string ETag { get; set; }

        /// <inheritdoc />
        public AggregateInfoModel AggregateInfo { get; set; }

        public T Model { get; set; }
    }
}
