using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// Adds one distributor region to the product.
    /// </summary>
    public class DistributorProductAddRegionIdRequest : IDistributorProductRequest
    {
        [Required]
        public string RegionId { get; set; }
    }
}
