using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Queries
{
    /// <summary>
    /// Filters for listing cached items; null filters are left unapplied, and Names and
    /// SubscriptionServiceSaleItemsForId narrow the set further.
    /// </summary>
    [Identifier("CachedItems")]
    public class CachedItemGetAllQuery
    {
        /// <summary>
        /// Only deleted or not deleted aggregates
        /// </summary>
        public bool? IsDeleted { get; set; }

        /// <summary>
        /// The unique ids of the aggregates are to be retrieved.
        /// </summary>
        public IEnumerable<string> Ids { get; set; }

        /// <summary>
        /// Only aggregates that were modified after the given date are to be retrieved.
        /// </summary>
        public DateTime? CacheModifiedOnOrAfter { get; set; }

        /// <summary>
        /// Gets or sets the page parameters to support pagination.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Gets or sets Item Id to be used to retreive a collection of subscription service sale items.
        /// </summary>
        public string SubscriptionServiceSaleItemsForId { get; set; }

        /// <summary>
        /// Gets or sets the item names to be retrieved.
        /// </summary>
        public IEnumerable<string> Names { get; set; }
    }
}
