namespace Bratalor.Lucid.Cloud.Domain.Account.Models;

/// <summary>
/// An account with its master client.
/// </summary>
public class AccountWithDetailsModel
{
    public AccountModel Account { get; set; }

    public Client.Models.ClientSummaryModel MasterClient { get; set; }
}
