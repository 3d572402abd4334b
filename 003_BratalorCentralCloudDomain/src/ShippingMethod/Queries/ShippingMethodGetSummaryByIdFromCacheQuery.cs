using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ShippingMethod.Queries
{
    /// <summary>
    ///Represents the query message to get a ShippingMethodSummary
    /// </summary>
    public class ShippingMethodGetSummaryByIdFromCacheQuery
    {
        /// <summary>
        /// Gets or sets the id
        /// </summary>
        [Required]
        public string Id { get; set; }
        /// <summary>
        /// Optional currency for the summary lookup; null leaves it unset.
        /// </summary>
        public string Currency { get; set; }
    }
}
