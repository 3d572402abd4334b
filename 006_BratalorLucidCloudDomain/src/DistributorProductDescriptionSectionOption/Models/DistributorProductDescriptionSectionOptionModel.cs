using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;

/// <summary>
/// An option that a product description section can be.
/// </summary>
public class DistributorProductDescriptionSectionOptionModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public string Name { get; set; }

    public bool Archived { get; set; }
}
