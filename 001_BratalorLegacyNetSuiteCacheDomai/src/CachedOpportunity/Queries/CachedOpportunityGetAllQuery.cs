using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedOpportunity.Queries
{
    /// <summary>
    /// Filters for listing cached opportunities; every null filter is left unapplied.
    /// </summary>
    [Identifier("CachedOpportunities")]
    public class CachedOpportunityGetAllQuery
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
    }
}
