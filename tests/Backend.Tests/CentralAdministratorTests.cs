/*
 * Creates a central administrator and checks that the administrator query finds it both by its
 * e-mail written in another letter case and by a role list that includes one of its roles.
 */
namespace Backend.Tests;

[Collection("host")]
public class CentralAdministratorTests
{
    private readonly HostFixture host;

    public CentralAdministratorTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task CreatesAnAdministratorAndFindsItByEmailAndRole()
    {
        var created = await host.CentralCommandAsync("Administrator/AdministratorCreateRequest", new { },
            new { Email = "Rita.Root@Example.com", PersonName = new { FirstName = "Rita", LastName = "Root" }, Roles = new[] { "CentralAdministratorCustomerManager" } });

        // This e-mail differs from the created one only in case, so Single below needs a
        // case-insensitive match and exactly one administrator with this e-mail on the host.
        var byEmail = await host.CentralAsync("Administrator/AdministratorGetAllQuery", new { Email = "rita.root@example.com" });
        // Contains, not Single, since other administrators may hold either role.
        var byRole = await host.CentralAsync("Administrator/AdministratorGetAllQuery", new { Roles = new[] { "CentralAdministratorCustomerManager", "CentralSystemAdmin" } });
        Assert.Equal((string)created["Id"], (string)byEmail.Single()["Id"]);
        Assert.Contains(byRole, a => (string)a["Id"] == (string)created["Id"]);
    }
}
