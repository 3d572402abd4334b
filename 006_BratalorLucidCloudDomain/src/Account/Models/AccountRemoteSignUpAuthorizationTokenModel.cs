namespace Bratalor.Lucid.Cloud.Domain.Account.Models;

/// <summary>
/// The token that authorizes a remote sign-up into an account.
/// </summary>
public class AccountRemoteSignUpAuthorizationTokenModel
{
    public string AccountId { get; set; }

    public string RemoteSignUpAuthorizationToken { get; set; }
}
