/*
 * Holds the filters for listing subscription Compass imports from the SubscriptionCompassImports
 * collection, along with optional paging and search text; every member is nullable, so a caller
 * may set any subset.
 */
using System;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Queries
{
    [Identifier(Collection: "SubscriptionCompassImports")]
    public class SubscriptionCompassImportGetAllQuery
    {
        public PageParametersModel? PageParameters { get; set; }
        public string? CustomerId { get; set; }
        /// <summary>
        /// The created and modified ranges each have two separate bounds, so either side can be
        /// given alone.
        /// </summary>
        public DateTime? CreatedOnOrAfter { get; set; }
        public DateTime? CreatedBefore { get; set; }
        public DateTime? ModifiedOnOrAfter { get; set; }
        public DateTime? ModifiedBefore { get; set; }
        public ProcessStatusEnum? Status { get; set; }
        public string? CompassAccountId { get; set; }
        public string? SearchText { get; set; }
    }
}
