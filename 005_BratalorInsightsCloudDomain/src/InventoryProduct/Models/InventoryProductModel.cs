/*
 * Holds the stored inventory product record; its DistributorId and DistributorProductId point to
 * the distributor product that supplies the details, and both are marked required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Models
{
    public class InventoryProductModel : IAggregateModel
    {
        public string AccountId { get; set; }
        public string Id { get; set; }
        public string ETag { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required] public string DistributorId { get; set; }

        [Required] public string DistributorProductId { get; set; }
    }
}
