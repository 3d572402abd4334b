/*
 * Names the distributor and product; the handler joins them with a dot to form the inventory Id.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands.Requests
{
    public class InventoryProductCreateRequest : IInventoryProductRequest
    {
        [Required]
        public string DistributorId { get; set; }

        [Required]
        public string DistributorProductId { get; set; }
    }
}
