using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedContact.Queries
{
    /// <summary>
    /// Filters for listing cached contacts; IsPrimaryContact is left unapplied when null, like the
    /// other filters.
    /// </summary>
    [Identifier("CachedContacts")]
    public class CachedContactGetAllQuery
    {
        /// <summary>
        /// Only primary or non-primary contacts
        /// </summary>
        public bool? IsPrimaryContact { get; set; }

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
