namespace Bratalor.Lucid.Cloud.Domain.Distributor.Models;

/// <summary>
/// A distributor with its products.
/// </summary>
public class DistributorWithDetailsModel
{
    public DistributorModel Distributor { get; set; }

    public IEnumerable<Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models.DistributorProductSummaryModel> Products { get; set; }
}
