// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): an account.

namespace Bratalor.Compass.WebClient.Domain.Account.Models;

public class AccountResponse
{
    public string Id { get; set; }
    public string AccountName { get; set; }
    public string Admin { get; set; }
}
