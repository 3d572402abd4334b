namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;

/// <summary>
/// Removes the product image.
/// </summary>
public class DistributorProductRemoveImageRequest : IDistributorProductRequest
{
}
