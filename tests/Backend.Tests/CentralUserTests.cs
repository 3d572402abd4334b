/*
 * Checks that the user routes answer 404 for an email or id no user has, and 400 when the body
 * leaves the id out.
 */
namespace Backend.Tests;

[Collection("host")]
public class CentralUserTests
{
    private readonly HostFixture host;

    public CentralUserTests(HostFixture host)
    {
        this.host = host;
    }

    [Theory]
    [InlineData("/central/User/UserGetByEmailQuery", "{\"Email\":\"nobody@example.com\"}", 404)]
    [InlineData("/central/User/UserGetRolesByIdQuery", "{\"Id\":\"no-such-user\"}", 404)]
    [InlineData("/central/User/UserGetRolesByIdQuery", "{}", 400)]
    public async Task UnknownOrMissingUsersAreRefused(string route, string body, int expected)
    {
        // The body is parsed from raw JSON, so a case can omit Id entirely.
        var (status, _, _) = await host.PostAsync(route, Newtonsoft.Json.Linq.JObject.Parse(body));
        Assert.Equal(expected, status);
    }
}
