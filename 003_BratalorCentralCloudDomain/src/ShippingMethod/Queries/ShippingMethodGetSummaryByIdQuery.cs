using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ShippingMethod.Queries
{
    /// <summary>
    /// Query message to get one shipping method summary by identifier.
    /// </summary>
    public class ShippingMethodGetSummaryByIdQuery
    {
        /// <summary>
        /// Gets or sets the id
        /// </summary>
        [Required]
        public string Id { get; set; }
        /// <summary>
        /// Optional currency; null when no currency is given.
        /// </summary>
        public string Currency { get; set; }
    }

}
