// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): a command on one account.
namespace Bratalor.Salesforce.Domain.Account.Commands;

public class AccountIdentifier
{
    public AccountIdentifier(string id)
    {
        Id = id;
    }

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
