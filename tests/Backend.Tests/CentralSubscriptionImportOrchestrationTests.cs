using Newtonsoft.Json.Linq;

namespace Backend.Tests;

[Collection("host")]
public class CentralSubscriptionImportOrchestrationTests
{
    private readonly HostFixture host;

    public CentralSubscriptionImportOrchestrationTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>Waits for an orchestration created over HTTP to end in the host's runner.</summary>
    internal static async Task<JToken> RunAsync(HostFixture host, string area, object input, string create = "OrchestrationCreateRequest")
    {
        var run = await host.OkAsync($"/central/{area}/{create}", new { identifier = new { }, request = new { Input = input }, userId = "u1" });
        JToken record = null;
        for (var i = 0; i < 200 && (string)record?["Status"] is not ("Completed" or "Failed"); i++)
        {
            await Task.Delay(100);
            record = await host.OkAsync($"/central/{area}/OrchestrationSequentialGetByIdQuery", new { Id = (string)run["Id"] });
        }

        return record;
    }

    /// <summary>
    /// A new EVOX subscription is imported into Pro by the import run only once its first invoice is paid (the billing
    /// stand-in collects nothing: the test pays it); then a clinic and a licence are made there, the licence is read
    /// back through Central and released through the subscription.
    /// </summary>
    [Fact]
    public async Task ImportsANewProSubscriptionIntoPro()
    {
        await host.PostAsync("/central/ChargifyProProduct/ChargifyProProductAddRequest", new { identifier = new { Id = "p1" }, request = new { Handle = "pro_evox" }, userId = "u1" });
        // The handle map is cached for good once read: read it anew here, and leave it unread for the tests after.
        var cache = host.App.Services.GetRequiredService<Bratalor.Central.Cloud.Domain.Common.Infrastructure.ICache>();
        cache.Remove("chargifyproproducts.handleiddictionary");
        var id = (string)(await CentralCatalogue.RegisterAsync(host, "pro.import@example.com"))["ProcessInfo"]["SubscriptionId"];
        var run = await RunAsync(host, "SubscriptionImportOrchestration", new { Full = true });
        Assert.True("Completed" == (string)run["Status"], run.ToString());

        var import = await host.OkAsync("/central/SubscriptionProImport/SubscriptionProImportGetByIdQuery", new { Id = id });
        Assert.Equal("Error", (string)import["Status"]);
        Assert.Contains("not paid", (string)import["Error"]["Message"]);

        var billing = host.App.Services.GetRequiredService<Bratalor.Chargify.Domain.ChargifyStore>();
        billing.MarkInvoicePaid(billing.Read(() => billing.Invoices.First(i => i.SubscriptionId == long.Parse(id)).Uid));
        import = await host.OkAsync("/central/SubscriptionProImport/SubscriptionProImportRerunRequest", new { identifier = new { Id = id, ETag = (string)import["ETag"] }, request = new { } });
        Assert.True("Completed" == (string)import["Status"], import.ToString());
        cache.Remove("chargifyproproducts.handleiddictionary");
        var license = await host.OkAsync("/central/ProLicense/ProLicenseGetByIdQuery", new { ClinicId = (string)import["ProClinicId"], Id = (string)import["ProLicenseId"] });
        Assert.Equal((string)import["ProLicenseId"], (string)license["Id"]);
        var released = await host.OkAsync("/central/Subscription/SubscriptionReleaseProLicenseRequest", new { identifier = new { Id = id }, request = new { } });
        Assert.Equal((string)import["ProLicenseId"], (string)released["Id"]);
        Assert.False((bool)released["Claim"]["IsClaimed"]);
    }

    /// <summary>On a fresh host (its own, so that no run has completed yet) the last successful run of the
    /// subscription import and of the Insights account import is none.</summary>
    [Fact]
    public async Task TheLastSuccessfulRunOfAFreshHostIsNone()
    {
        var fresh = new HostFixture();
        await fresh.InitializeAsync();
        try
        {
            foreach (var area in new[] { "SubscriptionImportOrchestration", "InsightsAccountImportOrchestration" })
            {
                var (status, last, _) = await fresh.PostAsync($"/central/{area}/{area}GetLastSuccessfulQuery", new { });
                Assert.Equal(200, status);
                Assert.Equal(JTokenType.Null, last.Type);
            }
        }
        finally
        {
            await fresh.DisposeAsync();
        }
    }
}
