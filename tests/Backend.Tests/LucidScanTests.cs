/*
 * Creates scans through the Lucid routes and reads them back together with their results.
 * ReadyAsync builds the catalogue that a result draws on and publishes each item through
 * PublishedAsync. ScanAsync posts a fixed overview so that tests can assert on its values. Both
 * helpers are public static so that other test classes can reuse them.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

[Collection("host")]
public class LucidScanTests
{
    private readonly HostFixture host;

    public LucidScanTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// Creates an item, then publishes it with a change request that carries the identifier's
    /// fields plus the new Id and ETag, so the change targets the version just created.
    /// </summary>
    private static async Task<JToken> PublishedAsync(HostFixture host, string area, object identifier, object request)
    {
        var created = await host.CommandAsync($"{area}/{area}CreateRequest", identifier, request);
        // JObject.FromObject keeps fields such as DistributorId, which the change request needs
        // alongside the new Id.
        var ids = JObject.FromObject(identifier);
        ids["Id"] = created["Id"];
        ids["ETag"] = created["ETag"];
        return await host.CommandAsync($"{area}/{area}ChangePublishedRequest", ids, new { Published = true });
    }

    /// <summary>A scan's result needs published biomarkers, systems, services and products of the scan's distributor.</summary>
    public static async Task<(string AccountId, string DistributorId, string ClientId, string BiomarkerId, string ProductId)> ReadyAsync(HostFixture host, string tag)
    {
        var (accountId, distributorId, _) = await host.AccountAsync(tag);
        var clientId = (string)(await host.ClientAsync(accountId, $"{tag}@client.example.com"))["Id"];
        var biomarkerId = (string)(await PublishedAsync(host, "Biomarker", new { }, new { Name = "Marker " + tag, Signature = LucidBiomarkerTests.Signature }))["Id"];
        await PublishedAsync(host, "System", new { }, new { Name = "System " + tag, CategoryId = "1", BiomarkerIds = new[] { biomarkerId } });
        await PublishedAsync(host, "Service", new { }, new { Name = "Service " + tag, Signature = LucidBiomarkerTests.Signature });
        // The product is created under the account's distributor, the one the scan's preferences
        // name.
        var productId = (string)(await PublishedAsync(host, "DistributorProduct", new { DistributorId = distributorId }, new { Name = "Product " + tag, Signature = LucidBiomarkerTests.Signature }))["Id"];
        return (accountId, distributorId, clientId, biomarkerId, productId);
    }

    /// <summary>
    /// status lets a test expect a refusal, and skip24HourCheck bypasses the refusal of a second
    /// scan for the same client within 24 hours.
    /// </summary>
    public static Task<JToken> ScanAsync(HostFixture host, string accountId, string distributorId, string clientId, int status = 200, bool skip24HourCheck = false) =>
        host.CommandAsync("Scan/ScanCreateRequest", new { AccountId = accountId }, new
        {
            ClientId = clientId,
            Overview = new { WellnessProfileScore = 71, HeartRate = 64, HeartRateVariability = 40, Breathing = 14, SkinAge = 35, MentalStressIndex = 2.5 },
            Preferences = new { DistributorId = distributorId },
            Remote = false,
            Skip24HourCheck = skip24HourCheck,
        }, status);

    [Fact]
    public async Task CreatesAScanAndReadsItWithItsResult()
    {
        var (accountId, distributorId, clientId, biomarkerId, productId) = await ReadyAsync(host, "scan1");
        var scan = await ScanAsync(host, accountId, distributorId, clientId);

        var read = await host.LucidAsync("Scan/ScanGetByIdWithDetailsQuery", new { AccountId = accountId, Id = (string)scan["Id"] });
        Assert.Equal(clientId, (string)read["Scan"]["ClientId"]);
        Assert.Equal(64, (double)read["ScanResult"]["Overview"]["HeartRate"]);
        // Gender is not part of the scan request, so it comes from the client's context.
        Assert.Equal("Male", (string)read["ScanResult"]["ClientContext"]["Gender"]);
        // DeviationRatio must fall within 0 to 100 inclusive.
        Assert.InRange((double)read["ScanResult"]["Biomarkers"].Single(b => (string)b["Id"] == biomarkerId)["DeviationRatio"], 0, 100);
        // Single: the result must list exactly the one product published for this distributor.
        Assert.Equal(productId, (string)read["ScanResult"]["Products"].Single()["Id"]);
        Assert.Equal("Product scan1", (string)read["Products"].Single()["Name"]);
        var result = await host.LucidAsync("ScanResult/ScanResultGetByIdQuery", new { AccountId = accountId, Id = (string)scan["Id"] });
        // The result read on its own must match the one embedded in the scan details.
        Assert.Equal((double)read["ScanResult"]["Range"], (double)result["Range"]);
    }

    [Fact]
    public async Task ASecondScanWithin24HoursIsRefusedUnlessTheCheckIsSkipped()
    {
        var (accountId, distributorId, clientId, _, _) = await ReadyAsync(host, "scan2");
        var first = await ScanAsync(host, accountId, distributorId, clientId);

        // A second scan for the same client right away is refused with 422, and the error data is
        // keyed by the reason.
        var refused = await ScanAsync(host, accountId, distributorId, clientId, 422);
        Assert.True(((JObject)refused["Data"]).ContainsKey("ScanCannotBeCreatedWithin24HourOfLast"));
        var second = await ScanAsync(host, accountId, distributorId, clientId, skip24HourCheck: true);
        Assert.NotEqual((string)first["Id"], (string)second["Id"]);
        // With two scans inside 24 hours, the last-in-24-hours query returns the newer one.
        Assert.Equal((string)second["Id"], (string)(await host.LucidAsync("Scan/ScanGetLastIn24HoursQuery", new { AccountId = accountId, ClientId = clientId }))["Id"]);
    }
}
