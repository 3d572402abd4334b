using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;

/// <summary>
/// SHELL
/// </summary>
public class RemoteUserModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }
}
