namespace Bratalor.Central.WebClient.Domain.Administrator.Queries
{
    /// <summary>
    /// Asks for the administrator record of the signed-in user.
    /// </summary>
    public class AdministratorGetByCurrentUserQuery
    {
    }
}
