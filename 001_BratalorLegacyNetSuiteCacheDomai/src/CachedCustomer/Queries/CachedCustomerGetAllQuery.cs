using System;
using System.Collections.Generic;
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Queries
{
    /// <summary>
    /// Filters for listing cached customers; EntityId, UserId, Subsidiary and Email each narrow the
    /// result only when set.
    /// </summary>
    [Identifier("CachedCustomers")]
    public class CachedCustomerGetAllQuery
    {
        public string EntityId { get; set; }

        /// <summary>
        /// Gets or sets the user id of the customer record.
        /// </summary>
        public string UserId { get; set; }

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
        /// Gets or sets the subsidiary.
        /// </summary>        
        public SubsidiaryEnum? Subsidiary { get; set; }

        /// <summary>
        /// Gets or sets the customer's email.
        /// </summary>  
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the page parameters to support pagination.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }
    }
}
