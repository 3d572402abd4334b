// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Requests;

namespace ZettaVision.CloudCore.Domain.User.Commands.Requests;

public interface IUserRequest
{
}

public class UserCreateRequest : IUserRequest, IAggregateRequest
{
    public string Email { get; set; }

    public string Password { get; set; }

    public bool PasswordSetupRequired { get; set; }
}

public class UserLoginRequest
{
    public string UserName { get; set; }

    public string Password { get; set; }
}

public class UserChangeNameRequest : IUserRequest, IAggregateRequest
{
    public string GivenName { get; set; }

    public string FamilyName { get; set; }
}

public class UserChangeEmailRequest : IUserRequest, IAggregateRequest
{
    public string Email { get; set; }
}

public class UserChangePasswordRequest : IUserRequest
{
    public string Password { get; set; }
}

public class UserChangePinRequest : IUserRequest
{
    public string Pin { get; set; }
}

public class UserChangePinWithSaltRequest : IUserRequest, IAggregateRequest
{
    public string Pin { get; set; }

    public string Salt { get; set; }
}

public class UserCreateTokenRequest : IUserRequest
{
    public IEnumerable<string> Roles { get; set; }

    public bool InvertRoles { get; set; }

    public bool UseNullForUserId { get; set; }

    public DateTime? ExpirationDate { get; set; }
}

/// <summary>Replaces the user's roles that lie in RoleSubset with those of Roles; other roles stay.</summary>
public class UserReplaceRoleSubsetRequest : IUserRequest, IAggregateRequest
{
    public IEnumerable<string> Roles { get; set; }

    public IEnumerable<string> RoleSubset { get; set; }
}

public class UserChangePhoneRequest : IUserRequest, IAggregateRequest
{
    public string Phone { get; set; }
}

public class UserChangePictureFromUserWithUrlRequest : IUserRequest, IAggregateRequest
{
    public string PictureFromUser { get; set; }
}
