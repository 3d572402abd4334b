// Stand-in for the Litmos learning service (Bratalor.Litmos.Domain client): adds a user (by id) to a team.
namespace Bratalor.Litmos.Domain.Team.Commands.Requests;

public class TeamAddUserRequest
{
    public string Id { get; set; }
}
