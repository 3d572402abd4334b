// Stand-in for the Litmos learning service (Bratalor.Litmos.Domain client): the user create and update requests.
namespace Bratalor.Litmos.Domain.User.Commands.Requests;

public class UserCreateRequest
{
    public string UserName { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public bool DisableMessages { get; set; }
    public bool IsCustomUsername { get; set; }
    public bool SkipFirstLogin { get; set; }
    public bool Active { get; set; }
}

// Carries the whole account: every field replaces the stored one.
public class UserUpdateRequest
{
    public string Id { get; set; }
    public string UserName { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string FullName { get; set; }
    public string Email { get; set; }
    public string AccessLevel { get; set; }
    public bool Active { get; set; }
    public bool DisableMessages { get; set; }
    public bool IsCustomUsername { get; set; }
    public bool SkipFirstLogin { get; set; }
    public string LastLogin { get; set; }
    public string LoginKey { get; set; }
    public string TimeZone { get; set; }
}
