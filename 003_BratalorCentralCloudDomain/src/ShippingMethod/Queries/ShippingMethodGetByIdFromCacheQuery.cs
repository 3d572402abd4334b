using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ShippingMethod.Queries
{
    /// <summary>
    /// Query message to get one shipping method by identifier from cache.
    /// </summary>
    public class ShippingMethodGetByIdFromCacheQuery
    {
        /// <summary>
        /// Gets or sets the id
        /// </summary>
        [Required]
        public string Id { get; set; }
        /// <summary>
        /// Optional currency; null leaves the lookup by Id alone.
        /// </summary>
        public string Currency { get; set; }
    }
}
