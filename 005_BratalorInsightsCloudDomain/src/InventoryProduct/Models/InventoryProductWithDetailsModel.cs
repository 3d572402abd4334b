/*
 * Pairs an inventory product with the distributor product that its DistributorId and
 * DistributorProductId reference; both parts are marked required.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Models
{
    public class InventoryProductWithDetailsModel
    {
        [Required] public InventoryProductModel InventoryProduct { get; set; }
        [Required] public DistributorProductModel DistributorProduct { get; set; }
    }
}
