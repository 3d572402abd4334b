/*
 * Names the distributor whose inventory products in the command's account are all deleted.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands.Requests
{
    public class InventoryProductRemoveAllRequest : IInventoryProductRequest
    {
        [Required]
        public string DistributorId { get; set; }
    }
}
