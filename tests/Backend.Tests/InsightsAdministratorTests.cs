/*
 * Checks through the shared host that an administrator created with a unique email can be queried
 * back by that email, with the first name nested under ContactInfo.PersonName.
 */
namespace Backend.Tests;

[Collection("host")]
public class InsightsAdministratorTests
{
    private readonly HostFixture host;

    public InsightsAdministratorTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task CreatesAnAdministratorAndFindsItByEmail()
    {
        // A fresh email each run lets Assert.Single match only this test's administrator, even
        // when other administrators exist in the shared host.
        var email = $"admin-{Guid.NewGuid():N}@example.com";
        var (status, _, _) = await host.PostAsync("/insights/Administrator/AdministratorCreateRequest",
            new { request = new { Email = email, PersonName = new { FirstName = "Ann", LastName = "Lee" }, Roles = new[] { "InsightsSystemAdmin" } }, userId = "u1" });
        Assert.Equal(200, status);
        var (_, found, _) = await host.PostAsync("/insights/Administrator/AdministratorGetAllQuery", new { Email = email });
        Assert.Equal("Ann", (string)Assert.Single(found)["ContactInfo"]["PersonName"]["FirstName"]);
    }
}
