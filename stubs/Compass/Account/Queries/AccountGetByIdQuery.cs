// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): reads one account.
namespace Bratalor.Compass.WebClient.Domain.Account.Queries;

public class AccountGetByIdQuery
{
    public string Id { get; set; }
}
