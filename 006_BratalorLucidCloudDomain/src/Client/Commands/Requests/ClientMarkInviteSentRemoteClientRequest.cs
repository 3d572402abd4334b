namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;

/// <summary>
/// SHELL
/// </summary>
public class ClientMarkInviteSentRemoteClientRequest : IClientRequest
{
}
