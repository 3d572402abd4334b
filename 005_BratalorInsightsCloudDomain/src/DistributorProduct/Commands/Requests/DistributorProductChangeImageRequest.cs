using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// Sets the stored image of the product.
    /// </summary>
    public class DistributorProductChangeImageRequest : IDistributorProductRequest
    {
        public MasterAndHtmlImageModel Image { get; set; }
    }
}
