/*
 * Covers the clients of an account end to end. Tests creation and reads by id and by email, email
 * uniqueness within an account, and client groups. Also tests remote users linked to a client, and
 * the rule that a remote client's email must differ from the account owner's. Each test makes its
 * own account through AccountAsync with a distinct tag, so the data do not overlap.
 */
namespace Backend.Tests;

[Collection("host")]
public class LucidClientTests
{
    private readonly HostFixture host;

    public LucidClientTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task CreatesAClientAndReadsItWithDetailsAndByEmail()
    {
        var (accountId, _, _) = await host.AccountAsync("cli1");
        // The email is sent mixed-case; the reads expect it stored in lower case and found again
        // by the lower-case form.
        var created = await host.ClientAsync(accountId, "Bob@Client.example.com");

        var read = await host.LucidAsync("Client/ClientGetByIdWithDetailsQuery", new { AccountId = accountId, Id = (string)created["Id"] });
        Assert.Equal("bob@client.example.com", (string)read["Client"]["ContactInfo"]["Email"]);
        Assert.Equal("+14155550123", (string)read["Client"]["ContactInfo"]["Phone"]);
        Assert.Equal(1980, (int)read["Client"]["PersonInfo"]["DateOfBirth"]["Year"]);
        // A client with no scans reads back with an empty scan list.
        Assert.Empty(read["Scans"]);
        Assert.Equal((string)created["Id"], (string)(await host.LucidAsync("Client/ClientGetByEmailQuery", new { AccountId = accountId, Email = "bob@client.example.com" }))["Id"]);
    }

    [Fact]
    public async Task AnEmailIsUsedOnceInAnAccountButAgainInAnother()
    {
        var (first, _, _) = await host.AccountAsync("cli2");
        var (second, _, _) = await host.AccountAsync("cli3");
        await host.ClientAsync(first, "twice@client.example.com");

        // The same email in upper case is refused with 409 in the first account but accepted in
        // the second, and a malformed email gives 400.
        await host.ClientAsync(first, "TWICE@client.example.com", 409);
        await host.ClientAsync(second, "twice@client.example.com");
        await host.ClientAsync(first, "not an email", 400);
    }

    [Fact]
    public async Task AClientGroupIsReadWithItsClients()
    {
        var (accountId, _, _) = await host.AccountAsync("cli4");
        var clientId = (string)(await host.ClientAsync(accountId, "grouped@client.example.com"))["Id"];
        // The group is created with the client's id, and the detailed read resolves that id into
        // the client's record.
        var group = await host.CommandAsync("ClientGroup/ClientGroupCreateRequest", new { AccountId = accountId }, new { Name = "VIP", ClientIds = new[] { clientId } });

        var read = await host.LucidAsync("ClientGroup/ClientGroupGetByIdWithDetailsQuery", new { AccountId = accountId, Id = (string)group["Id"] });
        Assert.Equal("VIP", (string)read["ClientGroup"]["Name"]);
        Assert.Equal("grouped@client.example.com", (string)read["Clients"].Single()["Email"]);
        Assert.Equal((string)group["Id"], (string)(await host.LucidAsync("ClientGroup/ClientGroupGetByNameQuery", new { AccountId = accountId, Name = "VIP" }))["Id"]);
    }

    [Fact]
    public async Task ARemoteUserGetsALoginAndIsLinkedToTheClient()
    {
        var (accountId, _, _) = await host.AccountAsync("cli5");
        var clientId = (string)(await host.ClientAsync(accountId, "remote@client.example.com"))["Id"];
        // The request names both the account and the client. The reads show the login gets the
        // remote-user role and this account as primary, and the client stores the new remote
        // user's id.
        var created = await host.CommandAsync("RemoteUser/RemoteUserCreateRequest", new { }, new { AccountId = accountId, ClientId = clientId, Email = "Remote@Client.example.com", Password = "Secret-123!" });

        var read = await host.LucidAsync("RemoteUser/RemoteUserGetByIdWithMPDetailsQuery", new { Id = (string)created["Id"] });
        Assert.Equal(accountId, (string)read["RemoteUser"]["PrimaryAccountId"]);
        Assert.Equal("remote@client.example.com", (string)read["User"]["Email"]);
        Assert.Contains("LucidRemoteUser", read["User"]["Roles"].Select(r => (string)r));
        Assert.Equal(clientId, (string)read["Clients"].Single()["Id"]);
        var client = await host.LucidAsync("Client/ClientGetByIdQuery", new { AccountId = accountId, Id = clientId });
        Assert.Equal((string)created["Id"], (string)client["RemoteClient"]["UserId"]);
    }

    [Fact]
    public async Task ARemoteClientCannotUseTheAccountsEmail()
    {
        var (accountId, distributorId, _) = await host.AccountAsync("cli6");
        // This email differs from the owner's only in case, yet the 422 error data carries the
        // account-customer-email key, so the comparison ignores case.
        var response = await host.CommandAsync("Client/ClientCreateRemoteRequest", new { AccountId = accountId }, new
        {
            PersonInfo = new { Name = new { FirstName = "Ann" }, DateOfBirth = new { Year = 1990, Month = 1, Day = 2 } },
            ContactInfo = new { Email = "CLI6@owner.example.com" },
            ScanPreferences = new { DistributorId = distributorId },
            Password = "Secret-123!",
        }, 422);
        Assert.True(((Newtonsoft.Json.Linq.JObject)response["Data"]).ContainsKey("ClientCreateRemote.AccountCustomerEmail"));
    }
}
