using Bratalor.Lucid.Cloud.Domain.Client.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;

/// <summary>
/// Records that a remote invitation of a type was sent to the client.
/// </summary>
public class ClientMarkInviteSentRemoteClientRequest : IClientRequest
{
    public ClientRemoteInvitationTypeEnum Type { get; set; }
}
