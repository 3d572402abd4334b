using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// Removes one distributor region from the product.
    /// </summary>
    public class DistributorProductRemoveRegionIdRequest : IDistributorProductRequest
    {
        [Required]
        public string RegionId { get; set; }
    }
}
