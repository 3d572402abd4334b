namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;

/// <summary>
/// A remote user with the user behind it and the client it is in each linked account.
/// </summary>
public class RemoteUserWithMPDetailsModel
{
    public RemoteUserModel RemoteUser { get; set; }

    public Bratalor.Lucid.Cloud.Domain.Common.Models.UserSummaryModel User { get; set; }

    public IEnumerable<Bratalor.Lucid.Cloud.Domain.Client.Models.ClientSummaryModel> Clients { get; set; }
}
