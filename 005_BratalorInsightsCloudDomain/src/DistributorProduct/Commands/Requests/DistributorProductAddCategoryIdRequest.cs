using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// Adds one distributor category to the product.
    /// </summary>
    public class DistributorProductAddCategoryIdRequest : IDistributorProductRequest
    {
        [Required]
        public string CategoryId { get; set; }
    }
}
