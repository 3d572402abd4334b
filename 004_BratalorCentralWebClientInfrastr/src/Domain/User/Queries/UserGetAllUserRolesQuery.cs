namespace Bratalor.Central.WebClient.Domain.User.Queries
{
    /// <summary>
    /// Asks for the roles of the signed-in user.
    /// </summary>
    public class UserGetAllUserRolesQuery
    {
    }
}
