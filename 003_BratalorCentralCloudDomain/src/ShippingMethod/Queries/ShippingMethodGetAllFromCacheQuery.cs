using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ShippingMethod.Queries
{
    /// <summary>
    /// Represents the query message to get all shipping methods from cache
    /// </summary>
    public class ShippingMethodGetAllFromCacheQuery
    {
        /// <summary>
        /// The query parameters.
        /// </summary>
        public ShippingMethodGetAllQuery Query { get; set; }
    }
}
