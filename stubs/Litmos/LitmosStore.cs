// Stand-in for the Litmos learning service (Bratalor.Litmos.Domain client): the users and team memberships the code creates, kept in memory.
using Bratalor.Litmos.Domain.User.Models;

namespace Bratalor.Litmos.Domain;

public class LitmosStore
{
    private int lastId;

    public object Lock { get; } = new();

    public Dictionary<string, UserModel> Users { get; } = new();

    // Team id to the ids of its users.
    public Dictionary<string, HashSet<string>> TeamUsers { get; } = new();

    public string NewId() => Interlocked.Increment(ref lastId).ToString();
}
