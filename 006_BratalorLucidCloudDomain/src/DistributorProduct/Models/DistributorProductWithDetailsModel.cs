namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;

/// <summary>
/// A product with its distributor.
/// </summary>
public class DistributorProductWithDetailsModel
{
    public DistributorProductModel DistributorProduct { get; set; }

    public Bratalor.Lucid.Cloud.Domain.Distributor.Models.DistributorSummaryModel Distributor { get; set; }
}
