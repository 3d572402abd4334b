// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): a command on one account.
namespace Bratalor.Compass.WebClient.Domain.Account.Commands;

public class AccountIdentifier
{
    public string Id { get; set; }
}

public class AccountCommand<TRequest>
{
    public AccountCommand(AccountIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public AccountIdentifier Identifier { get; set; }
    public TRequest Request { get; set; }
}
