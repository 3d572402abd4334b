namespace Bratalor.Lucid.Cloud.Domain.Client.Queries;

/// <summary>
/// SHELL
/// </summary>
public class ClientGetRemoteLinkInviteUrlQuery
{
}
