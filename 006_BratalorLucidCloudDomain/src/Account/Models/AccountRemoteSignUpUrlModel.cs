namespace Bratalor.Lucid.Cloud.Domain.Account.Models;

/// <summary>
/// The link a remote client signs up with.
/// </summary>
public class AccountRemoteSignUpUrlModel
{
    public string Url { get; set; }
}
