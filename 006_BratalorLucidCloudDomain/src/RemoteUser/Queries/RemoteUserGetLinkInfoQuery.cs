using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Queries;

/// <summary>
/// What the remote link of a client leads to.
/// </summary>
public class RemoteUserGetLinkInfoQuery
{
    [Identifier("Accounts")]
    public string AccountId { get; set; }

    [Identifier("Clients")]
    public string ClientId { get; set; }
}
