using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries
{
    [Identifier("DistributorProducts")]
    public class DistributorProductGetAllQuery
    {
        /// <summary>
        /// Defaults: results are paged and sorted descending, and out-of-stock products are kept.
        /// SearchDescriptions starts false.
        /// </summary>
        public DistributorProductGetAllQuery()
        {
            SearchDescriptions = false;
            SortDescending = true;
            // Callers that need every matching product must set Paged to false explicitly.
            Paged = true;
            ExcludeOutOfStock = false;
        }

        /// <summary>
        /// Indicates the distributor that contains the requested items.
        /// A distributor ID must always be specified unless the client context is specified.
        /// Only accepted if it is not specified in the request path.
        /// If distributor context is specified in the request path,
        /// It MUST match the one in the request path.
        /// </summary>
        [Identifier("Distributors")]
        public string DistributorId { get; set; }

        /// <summary>
        /// Specifies the page parameters.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Indicates the archived status.
        /// If set to null, all items will be included, regardless of archived status.
        /// If set to true, only archived items will be included.
        /// If set to false, only non-archived items will be included.
        /// </summary>
        public bool? Archived { get; set; }

        /// <summary>
        /// The region Id.
        /// If specified, only distributor products for that region will be returned.
        /// </summary>
        public string RegionId { get; set; }

        /// <summary>
        /// The client context.
        /// If specified, only distributor products 
        /// that have been assigned to pricing lists which intersect with the client context
        /// will be returned
        /// </summary>
        public ClientContextModel ClientContext { get; set; }

        /// <summary>
        /// The language of the responses.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// The category ids to search.
        /// Can be used independently or in conjunction with multi-select values.
        /// </summary>
        public IEnumerable<string> CategoryIds { get; set; }

        /// <summary>
        /// The ids to search.
        /// </summary>
        public IEnumerable<string> Ids { get; set; }

        /// <summary>
        /// The text to search within the name, description and description sections.
        /// </summary>
        public string SearchText { get; set; }

        /// <summary>
        /// The modified on date.
        /// </summary>
        public DateTime? ModifiedOnOrAfter { get; set; }

        /// <summary>
        /// The name, nullable.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The user specified field to sort some properties by.
        /// </summary>
        public DistributorProductSortByEnum? SortBy { get; set; }

        /// <summary>
        /// Specifies that the sort order is to be descending.
        /// </summary>
        public bool SortDescending { get; set; }

        /// <summary>
        /// Filter for has legacy ID.
        /// </summary>
        public bool? HasLegacyId { get; set; }

        /// <summary>
        /// Filter for legacy ID string.
        /// </summary>
        public string LegacyId { get; set; }

        /// <summary>
        /// Indicates if this is a paged query.
        /// </summary>
        public bool Paged { get; set; }

        /// <summary>
        /// Indicates if search should search descriptions
        /// </summary>
        public bool SearchDescriptions { get; set; }

        /// <summary>
        /// Indicates if out of stock distributor products should be excluded.
        /// </summary>
        public bool ExcludeOutOfStock { get; set; }
    }
}
