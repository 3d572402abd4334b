/*
 * Cache entry for a cash sale; unlike the calendar event entry it implements the cache interface
 * directly instead of the generic base, and adds a customer id.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Models
{
    /// <summary>
    /// Lightweight cache of a <see cref="CashSaleModel"/>.
    /// </summary>
    public class CachedCashSaleModel : ICachedAggregateModel<CashSaleModel>, IAggregateModel
    {
        public CachedCashSaleModel()
        {
            // Matches the base class default, so new cash sale entries also start as not deleted.
            IsDeleted = false;
        }

        public string CustomerId { get; set; }

        public string Id { get; set; }

        public string? ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        public CashSaleModel Model { get; set; }

        public bool IsDeleted { get; set; }
    }
}
