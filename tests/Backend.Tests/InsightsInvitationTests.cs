/*
 * Checks invitations made by an account to a client, either a new prospect by email or an existing
 * client by Id. InviteAsync builds the shared request shape, Prospect the prospect client, and
 * each test gets fresh accounts from InsightsWorld. The second test processes an invitation
 * against another account and polls until processing completes, then follows the resulting client
 * link.
 */
namespace Backend.Tests;

/// <summary>Insights invitations through the host.</summary>
[Collection("host")]
public class InsightsInvitationTests
{
    private readonly HostFixture host;

    public InsightsInvitationTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// Posts a create request for the given account with a fixed set of options; client is either a
    /// prospect object or an object with an Id.
    /// </summary>
    private Task<(int Status, Newtonsoft.Json.Linq.JToken Body, HttpResponseMessage Response)> InviteAsync(string accountId, object client) =>
        host.PostAsync("/insights/Invitation/InvitationCreateRequest", new { identifier = new { AccountId = accountId }, request = new { Client = client, RemoteShowProfessionalProducts = true, AfterProcessLocation = "Client" }, userId = "u1" });

    private static object Prospect(string email) => new { Prospect = new { Email = email, Name = new { FirstName = "Bob", LastName = "Ray" } } };

    [Fact]
    public async Task InvitesAProspectOnceAndReadsTheInvitationBack()
    {
        var accountId = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        var (status, created, _) = await InviteAsync(accountId, Prospect("bob@example.com"));
        Assert.True(status == 200, created.ToString());
        var (_, read, _) = await host.PostAsync("/insights/Invitation/InvitationGetByIdQuery", new { AccountId = accountId, Id = (string)created["Id"] });
        Assert.Equal("Pending", (string)read["Status"]);
        Assert.Equal("bob@example.com", (string)read["Client"]["Prospect"]["Email"]);

        // Inviting the same email again returns 409, while a different email on the same account
        // succeeds.
        Assert.Equal(409, (await InviteAsync(accountId, Prospect("bob@example.com"))).Status);
        Assert.Equal(200, (await InviteAsync(accountId, Prospect("carol@example.com"))).Status);
        // A client given by an Id of "1", which this test never created, is refused with 422.
        Assert.Equal(422, (await InviteAsync(accountId, new { Id = "1" })).Status);
    }

    [Fact]
    public async Task LinksTheInviteesAccountWhenTheInvitationIsProcessed()
    {
        var accountId = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        var inviteeAccountId = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        var (_, invitation, _) = await InviteAsync(accountId, Prospect("dan@example.com"));
        // Processing needs the ETag from creation alongside the account and invitation Ids.
        var identifier = new { AccountId = accountId, Id = (string)invitation["Id"], ETag = (string)invitation["ETag"] };
        // With Enqueue set, processing happens after the response, so the invitation status is
        // polled below.
        var (status, _, _) = await host.PostAsync("/insights/Invitation/InvitationProcessRequest", new { identifier, request = new { RemoteAccountId = inviteeAccountId, Enqueue = true }, userId = "u1" });
        Assert.Equal(200, status);

        Newtonsoft.Json.Linq.JToken read = null;
        // Up to 50 reads at 100 ms intervals until Status is Completed; read starts null, hence
        // the null-conditional access.
        for (var i = 0; i < 50 && (string)read?["Status"] != "Completed"; i++)
        {
            await Task.Delay(100);
            (_, read, _) = await host.PostAsync("/insights/Invitation/InvitationGetByIdQuery", new { AccountId = accountId, Id = (string)invitation["Id"] });
        }

        // If processing never completed, the last read is still checked and printed as the failure
        // message.
        Assert.True((bool)read["ProcessInfo"]["Linked"], read.ToString());
        // The linked client is read through the ClientId recorded in ProcessInfo, and it must
        // point back at the invitee's account.
        var (_, client, _) = await host.PostAsync("/insights/Client/ClientGetByIdQuery", new { AccountId = accountId, Id = (string)read["ProcessInfo"]["ClientId"] });
        Assert.Equal(inviteeAccountId, (string)client["RemoteClient"]["AccountId"]);
    }
}
