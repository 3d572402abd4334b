// Stand-in for the Litmos learning service (Bratalor.Litmos.Domain client): user queries.
namespace Bratalor.Litmos.Domain.User.Queries;

public class UserGetByIdQuery
{
    public string Id { get; set; }
}

public class UserGetByUserNameQuery
{
    public string UserName { get; set; }
}
