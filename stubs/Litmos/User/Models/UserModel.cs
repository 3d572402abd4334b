// Stand-in for the Litmos learning service (Bratalor.Litmos.Domain client): a user account.
namespace Bratalor.Litmos.Domain.User.Models;

public class UserModel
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
