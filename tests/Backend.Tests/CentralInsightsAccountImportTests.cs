/*
 * Creates a user in Central and an Insights account for that user with a free-licence software
 * product. It then imports the account into a Central customer, either directly by account id or
 * through the import orchestration, and checks refused requests. WaitAsync polls an orchestration
 * record until it leaves Pending and Running or runs out of tries.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

[Collection("host")]
public class CentralInsightsAccountImportTests
{
    private readonly HostFixture host;

    public CentralInsightsAccountImportTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>An Insights account of a new user (with its free licence), created in Insights.</summary>
    private async Task<(string AccountId, string UserId)> CreateAccountAsync(string email)
    {
        // The user comes first, because the account request carries the new user's id both in its
        // body and as its userId.
        var (_, user, _) = await host.PostAsync("/central/User/UserCreateRequest", new { identifier = new { }, request = new { Email = email, Password = "Secret-123x" }, userId = "u1" });
        // Adds the "free" product that the licence below names in AddonIds. Each call of this
        // helper repeats the add and does not check its status.
        await host.PostAsync("/insights/SoftwareProduct/SoftwareProductAddRequest", new { identifier = new { Id = "free" }, request = new { Name = "Free", DisplayName = "Free", Description = "d", StripeProductId = "s", StripePlanId = "p", StripePlanPrice = 0, NetSuiteItemId = "n", FeatureIds = new[] { "report" } }, userId = "u1" });
        var (status, account, _) = await host.PostAsync("/insights/Account/AccountCreateRequest", new
        {
            identifier = new { },
            request = new
            {
                UserId = (string)user["Id"],
                PersonInfo = new { Name = new { FirstName = "Ina", LastName = "Sight" }, Gender = "Female", DateOfBirth = new { Year = 1980, Month = 5, Day = 6 } },
                ContactInfo = new { Email = email, Phone = "+14155552673" },
                TimeZoneId = "America/Chicago",
                License = new { AddonIds = new[] { "free" } }
            },
            userId = (string)user["Id"]
        });
        Assert.Equal(200, status);
        return ((string)account["Id"], (string)user["Id"]);
    }

    [Fact]
    public async Task ImportsAnAccountIntoANewCentralCustomerLinkedToIt()
    {
        var (accountId, userId) = await CreateAccountAsync("ina.import@example.com");

        // The import's id is the Insights account id, and the add runs the import at once, so its
        // own response already shows Completed.
        var (status, import, _) = await host.PostAsync("/central/InsightsAccountImport/InsightsAccountImportAddRequest", new { identifier = new { Id = accountId }, request = new { }, userId = "u1" });
        Assert.Equal(200, status);
        Assert.Equal("Completed", (string)import["Status"]);

        var (_, read, _) = await host.PostAsync("/central/InsightsAccountImport/InsightsAccountImportGetByIdQuery", new { Id = accountId });
        Assert.Equal("Completed", (string)read["Status"]);
        // The customer is found by the Insights user's id, and its metadata must carry the
        // imported account id.
        var (_, customer, _) = await host.PostAsync("/central/Customer/CustomerGetByUserIdWithMetadataQuery", new { UserId = userId });
        Assert.Equal("ina.import@example.com", (string)customer["Customer"]["Email"]);
        Assert.Equal(accountId, (string)customer["Metadata"]["InsightsAccountId"]);
    }

    [Fact]
    public async Task TheOrchestrationImportsEachAccountAndCompletes()
    {
        var (accountId, _) = await CreateAccountAsync("ina.orchestrated@example.com");

        // The orchestration gets Input.Full = true, and its run id is then polled through
        // WaitAsync.
        var (status, created, _) = await host.PostAsync("/central/InsightsAccountImportOrchestration/OrchestrationCreateRequest", new { identifier = new { }, request = new { Input = new { Full = true } }, userId = "u1" });
        Assert.Equal(200, status);
        var run = await WaitAsync("/central/InsightsAccountImportOrchestration/OrchestrationSequentialGetByIdQuery", (string)created["Id"]);
        Assert.Equal("Completed", (string)run["Status"]);
        // The record the orchestration wrote is keyed by the account id, just like the one from a
        // direct import.
        var (_, import, _) = await host.PostAsync("/central/InsightsAccountImport/InsightsAccountImportGetByIdQuery", new { Id = accountId });
        Assert.Equal("Completed", (string)import["Status"]);
    }

    [Theory]
    [InlineData("InsightsAccountImportAddRequest", "no-such-account", null, 404)]
    [InlineData("InsightsAccountImportRerunRequest", "1", null, 400)]
    public async Task RefusesAnUnknownAccountAndARerunWithoutETag(string request, string id, string eTag, int expected)
    {
        // An unknown account id on add expects 404; a rerun whose identifier has a null ETag
        // expects 400.
        var (status, _, _) = await host.PostAsync($"/central/InsightsAccountImport/{request}", new { identifier = new { Id = id, ETag = eTag }, request = new { }, userId = "u1" });
        Assert.Equal(expected, status);
    }

    private async Task<JToken> WaitAsync(string route, string id)
    {
        JToken run = null;
        // run starts null, so the loop always polls at least once. It stops after 100 tries, 100
        // ms apart, and may return a record still Pending or Running, which the callers' Completed
        // assertion then rejects.
        for (var i = 0; i < 100 && (string)run?["Status"] is null or "Pending" or "Running"; i++)
        {
            await Task.Delay(100);
            (_, run, _) = await host.PostAsync(route, new { Id = id });
        }

        return run;
    }
}
