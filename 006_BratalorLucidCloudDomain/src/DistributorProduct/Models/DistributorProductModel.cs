using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;

/// <summary>
/// SHELL
/// </summary>
public class DistributorProductModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }
}
