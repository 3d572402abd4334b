// Stand-in for the sign-in service's token issuer (Auth0): the token is plain base64 JSON of the user id, roles and
// expiry, NOT signed, so nothing may trust it as proof; the back end takes the caller's user id from the request.
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain.Infrastructure;

namespace Backend.Common;

public class Auth0TokenManager : IAuth0TokenManager
{
    /// <summary>Without an expiration date the token expires in a day.</summary>
    public string BuildToken(List<string> roles, string userId, DateTime? expirationDate)
    {
        var payload = new { UserId = userId, Roles = roles ?? new List<string>(), Expires = expirationDate ?? DateTime.UtcNow.AddDays(1) };
        return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(payload)));
    }
}
