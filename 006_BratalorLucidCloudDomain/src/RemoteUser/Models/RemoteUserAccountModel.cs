namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;

/// <summary>
/// An account a remote user is linked to, with the client that is the user there.
/// </summary>
public class RemoteUserAccountModel
{
    public string Id { get; set; }

    public string ClientId { get; set; }

    public DateTime LinkedDate { get; set; }
}
