using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;

/// <summary>
/// SHELL
/// </summary>
public class DistributorProductDescriptionSectionOptionModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }
}
