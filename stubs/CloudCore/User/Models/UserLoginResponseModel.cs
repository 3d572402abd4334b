// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.User.Models;

/// <summary>The answer to a successful sign-in: the tokens and who signed in.</summary>
public class UserLoginResponseModel
{
    public string AccessToken { get; set; }

    public string IdToken { get; set; }

    public UserIdTokenPayloadModel IdTokenPayload { get; set; }
}

public class UserIdTokenPayloadModel
{
    public string UserId { get; set; }
}
