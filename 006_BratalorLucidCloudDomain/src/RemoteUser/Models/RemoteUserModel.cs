using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;

/// <summary>
/// Read model of a remote user: a user who scans from home, linked to clients in one or more accounts.
/// </summary>
public class RemoteUserModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public string PrimaryAccountId { get; set; }

    public IEnumerable<RemoteUserAccountModel> Accounts { get; set; }

    public RemoteUserSettingsModel Settings { get; set; }
}
