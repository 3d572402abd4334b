using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;

/// <summary>
/// The short form of a product.
/// </summary>
public class DistributorProductSummaryModel
{
    public string DistributorId { get; set; }

    public string Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public ImageReferenceModel Image { get; set; }
}
