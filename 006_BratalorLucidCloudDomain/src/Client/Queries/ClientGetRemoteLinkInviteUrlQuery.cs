using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Queries;

/// <summary>
/// The link that invites a client to scan from home or to share results.
/// </summary>
public class ClientGetRemoteLinkInviteUrlQuery
{
    [Identifier("Accounts")]
    public string AccountId { get; set; }

    [Identifier("Clients")]
    public string Id { get; set; }

    public ClientRemoteInvitationTypeEnum Type { get; set; }
}
