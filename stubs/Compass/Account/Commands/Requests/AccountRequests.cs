// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): the account create and rename requests.
namespace Bratalor.Compass.WebClient.Domain.Account.Commands.Requests;

public class CreateAccountRequest
{
    public string AccountName { get; set; }
    public string Admin { get; set; }
    public string Owner { get; set; }
}

public class ChangeAccountNameRequest
{
    public string AccountName { get; set; }
}
