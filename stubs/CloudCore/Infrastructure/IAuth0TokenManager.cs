// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Infrastructure;

public interface IAuth0TokenManager
{
    /// <summary>Builds a signed access token with the given roles; userId may be null.</summary>
    string BuildToken(List<string> roles, string userId, DateTime? expirationDate);
}
