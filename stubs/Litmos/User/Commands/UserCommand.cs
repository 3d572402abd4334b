// Stand-in for the Litmos learning service (Bratalor.Litmos.Domain client): a command on one user.
namespace Bratalor.Litmos.Domain.User.Commands;

public class UserIdentifier
{
    public UserIdentifier()
    {
    }

    public UserIdentifier(string id)
    {
        Id = id;
    }

    public string Id { get; set; }
}

public class UserCommand<TRequest>
{
    public UserCommand(UserIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public UserIdentifier Identifier { get; set; }
    public TRequest Request { get; set; }
}
