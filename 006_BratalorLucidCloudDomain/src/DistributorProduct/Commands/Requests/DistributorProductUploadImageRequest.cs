namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;

/// <summary>
/// SHELL
/// </summary>
public class DistributorProductUploadImageRequest : IDistributorProductRequest
{
}
