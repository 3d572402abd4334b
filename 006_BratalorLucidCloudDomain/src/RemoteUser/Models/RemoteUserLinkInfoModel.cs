namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;

/// <summary>
/// What a remote client link leads to: the client, its e-mail and the user already linked to it, if any.
/// </summary>
public class RemoteUserLinkInfoModel
{
    public string AccountId { get; set; }

    public string ClientId { get; set; }

    public string Email { get; set; }

    public string UserId { get; set; }
}
