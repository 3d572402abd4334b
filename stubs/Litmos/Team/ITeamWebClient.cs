// Stand-in for the Litmos learning service (Bratalor.Litmos.Domain client): team calls; memberships are kept in the LitmosStore.
using Bratalor.Litmos.Domain.Team.Commands;
using Bratalor.Litmos.Domain.Team.Commands.Requests;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Litmos.Domain.Team;

public interface ITeamWebClient
{
    Task HandleAsync(TeamCommand<TeamAddUserRequest> command, CancellationToken cancellationToken = default);
}

public class InMemoryTeamWebClient : ITeamWebClient
{
    private readonly LitmosStore store;

    public InMemoryTeamWebClient(LitmosStore store)
    {
        this.store = store;
    }

    public Task HandleAsync(TeamCommand<TeamAddUserRequest> command, CancellationToken cancellationToken = default)
    {
        var teamId = command.Identifier?.Id;
        var userId = command.Request?.Id;
        lock (store.Lock)
        {
            if (userId == null || !store.Users.ContainsKey(userId))
                throw new ObjectNotFoundException($"Litmos user {userId} not found");
            if (string.IsNullOrEmpty(teamId))
                throw new ArgumentException("A team id is required");

            if (!store.TeamUsers.TryGetValue(teamId, out var users))
                store.TeamUsers[teamId] = users = new HashSet<string>();
            users.Add(userId);
        }

        return Task.CompletedTask;
    }
}
