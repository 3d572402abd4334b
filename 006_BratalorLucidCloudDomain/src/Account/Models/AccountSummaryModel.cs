namespace Bratalor.Lucid.Cloud.Domain.Account.Models;

/// <summary>
/// The short form of an account.
/// </summary>
public class AccountSummaryModel
{
    public string Id { get; set; }

    public AccountCustomerModel Customer { get; set; }

    public AccountLicenseModel License { get; set; }
}
