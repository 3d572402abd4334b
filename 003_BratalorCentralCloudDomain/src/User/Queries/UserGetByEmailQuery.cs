namespace Bratalor.Central.Cloud.Domain.User.Queries;

/// <summary>
///     Query for a single user by e-mail address
/// </summary>
public class UserGetByEmailQuery
{
    public string Email { get; set; }
}
