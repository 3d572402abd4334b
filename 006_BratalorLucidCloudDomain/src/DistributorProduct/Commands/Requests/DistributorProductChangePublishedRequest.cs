namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;

/// <summary>
/// SHELL
/// </summary>
public class DistributorProductChangePublishedRequest : IDistributorProductRequest
{
}
