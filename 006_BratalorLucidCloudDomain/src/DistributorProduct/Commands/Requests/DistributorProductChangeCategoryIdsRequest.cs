namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;

/// <summary>
/// Replaces the categories a product is listed under.
/// </summary>
public class DistributorProductChangeCategoryIdsRequest : IDistributorProductRequest
{
    public IEnumerable<string> CategoryIds { get; set; }
}
