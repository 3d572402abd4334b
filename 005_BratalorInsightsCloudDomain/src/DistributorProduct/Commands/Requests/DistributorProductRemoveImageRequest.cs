namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// Removes the image of the product.
    /// </summary>
    public class DistributorProductRemoveImageRequest : IDistributorProductRequest
    {
    }
}
