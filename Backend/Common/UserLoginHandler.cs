// Stand-in for the sign-in service (Auth0's password login behind CloudCore): checks the email and password
// against UserStore and answers with the stand-in's plain tokens.
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;

namespace Backend.Common;

public class UserLoginHandler : IUserLoginHandler
{
    private readonly UserStore store;
    private readonly IAuth0TokenManager tokens;

    public UserLoginHandler(UserStore store, IAuth0TokenManager tokens)
    {
        this.store = store;
        this.tokens = tokens;
    }

    /// <exception cref="UnauthorizedAccessException">No user has this email, or the password is wrong.</exception>
    public Task<UserLoginResponseModel> HandleAsync(UserLoginRequest request, CancellationToken cancellationToken = default)
    {
        var user = store.Collection("Users").FirstOrDefault(d => string.Equals(d.Content.Value<string>("Email"), request.UserName, StringComparison.OrdinalIgnoreCase));
        if (user == null || !store.CheckPassword(user.Id, request.Password))
            throw new UnauthorizedAccessException("Wrong email or password.");

        var roles = user.Content["Roles"]?.ToObject<List<string>>() ?? new List<string>();
        return Task.FromResult(new UserLoginResponseModel
        {
            AccessToken = tokens.BuildToken(roles, user.Id, null),
            IdToken = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { UserId = user.Id, Email = user.Content.Value<string>("Email") }))),
            IdTokenPayload = new UserIdTokenPayloadModel { UserId = user.Id },
        });
    }
}
