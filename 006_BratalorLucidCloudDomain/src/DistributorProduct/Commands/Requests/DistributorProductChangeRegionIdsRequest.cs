namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;

/// <summary>
/// Replaces the regions a product is sold in.
/// </summary>
public class DistributorProductChangeRegionIdsRequest : IDistributorProductRequest
{
    public IEnumerable<string> RegionIds { get; set; }
}
