using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ShippingMethod.Queries
{
    /// <summary>
    /// Represents the query message to get all shipping method summaries from cache
    /// </summary>
    public class ShippingMethodGetAllSummariesFromCacheQuery
    {
        /// <summary>
        /// The query parameters.
        /// </summary>
        public ShippingMethodGetAllQuery Query { get; set; }
    }
}
