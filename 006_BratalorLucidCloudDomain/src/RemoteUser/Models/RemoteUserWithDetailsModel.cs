namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;

/// <summary>
/// A remote user with the user behind it.
/// </summary>
public class RemoteUserWithDetailsModel
{
    public RemoteUserModel RemoteUser { get; set; }

    public Bratalor.Lucid.Cloud.Domain.Common.Models.UserSummaryModel User { get; set; }
}
