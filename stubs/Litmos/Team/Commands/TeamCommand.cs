// Stand-in for the Litmos learning service (Bratalor.Litmos.Domain client): a command on one team.
namespace Bratalor.Litmos.Domain.Team.Commands;

public class TeamIdentifier
{
    public TeamIdentifier(string id)
    {
        Id = id;
    }

    public string Id { get; set; }
}

public class TeamCommand<TRequest>
{
    public TeamCommand(TeamIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public TeamIdentifier Identifier { get; set; }
    public TRequest Request { get; set; }
}
