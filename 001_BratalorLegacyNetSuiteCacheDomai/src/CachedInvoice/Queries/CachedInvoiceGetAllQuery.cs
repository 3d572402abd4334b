using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedInvoice.Queries
{
    /// <summary>
    /// Filters for listing cached invoices; SalesOrderId narrows to invoices of one sales order.
    /// </summary>
    [Identifier("CachedInvoices")]
    public class CachedInvoiceGetAllQuery
    {
        public string SalesOrderId { get; set; }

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
    }
}
