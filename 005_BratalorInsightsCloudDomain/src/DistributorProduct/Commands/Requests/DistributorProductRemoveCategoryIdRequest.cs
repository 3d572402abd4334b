using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// Removes one distributor category from the product.
    /// </summary>
    public class DistributorProductRemoveCategoryIdRequest : IDistributorProductRequest
    {
        [Required]
        public string CategoryId { get; set; }
    }
}
