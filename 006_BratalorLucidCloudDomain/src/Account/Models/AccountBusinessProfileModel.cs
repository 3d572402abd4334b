/*
 * Holds an account's store link and four social profile links as plain strings, with no checks on
 * their form.
 */
namespace Bratalor.Lucid.Cloud.Domain.Account.Models;

/// <summary>
/// The account's public links.
/// </summary>
public class AccountBusinessProfileModel
{
    public string StoreUrl { get; set; }

    public string Instagram { get; set; }

    public string Twitter { get; set; }

    public string Facebook { get; set; }

    public string LinkedIn { get; set; }
}
