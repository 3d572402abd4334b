using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Queries
{
    /// <summary>
    /// Filters for listing cached cash sales. CreatedOnOrAfter filters on creation,
    /// CacheModifiedOnOrAfter on the last cache change, and CustomerId and SubscriptionId narrow
    /// the set further.
    /// </summary>
    [Identifier("CachedCashSales")]
    public class CachedCashSaleGetAllQuery
    {
        /// <summary>
        /// Gets or sets the id of the customer of the cached cash sale.
        /// </summary>
        public string CustomerId { get; set; }

        /// <summary>
        /// Only aggregates that were modified after the given date are to be retrieved.
        /// </summary>
        public DateTime? CacheModifiedOnOrAfter { get; set; }

        /// <summary>
        /// Only aggregates that were created on or later than the given date are to be retrieved.
        /// </summary>
        public DateTime? CreatedOnOrAfter { get; set; }

        /// <summary>
        /// The unique ids of the aggregates are to be retrieved.
        /// </summary>
        public IEnumerable<string> Ids { get; set; }

        /// <summary>
        /// Gets or sets the page parameters to support pagination.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Only deleted or not deleted aggregates
        /// </summary>
        public bool? IsDeleted { get; set; }

        /// <summary>
        /// Gets or sets the id of the subscription of the cached cash sale.
        /// </summary>
        public string SubscriptionId { get; set; }
    }
}
