/*
 * Adds a legacy NetSuite customer import by id with its child ids, processes it, and reads it back
 * through the import's routes. The test then checks the card and subscription it created and reads
 * them through Central's subscription and invoice routes. AddAndProcessAsync runs the add, process
 * and read steps in that order for both tests.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>
/// Legacy NetSuite customers of Backend/Data/legacy-netsuite-cache.json moved into the billing stand-in through the
/// import's routes: 1001 (a subscription of item 2001, mapped to evox in appsettings) with its child 1002 (a card).
/// </summary>
[Collection("host")]
public class CentralLegacyNetSuiteCustomerImportTests
{
    /// <summary>
    /// All of the import's routes share this prefix, and each call appends the request name.
    /// </summary>
    private const string Route = "/central/LegacyNetSuiteCustomerImport/";

    private readonly HostFixture host;

    public CentralLegacyNetSuiteCustomerImportTests(HostFixture host)
    {
        this.host = host;
    }

    private async Task<JToken> AddAndProcessAsync(string id, params string[] childIds)
    {
        // HasActiveLicenses is always sent as false, and the child ids are the params given; the
        // unknown-customer test gives none.
        var (status, _, _) = await host.PostAsync(Route + "LegacyNetSuiteCustomerImportAddRequest", new { identifier = new { Id = id }, request = new { ChildNetSuiteCustomerIds = childIds, HasActiveLicenses = false }, userId = "u1" });
        Assert.Equal(200, status);
        (status, _, _) = await host.PostAsync(Route + "LegacyNetSuiteCustomerImportProcessRequest", new { identifier = new { Id = id }, request = new { }, userId = "u1" });
        Assert.Equal(200, status);
        // Process answers 200 even when the import ends in Error, so the outcome is read from the
        // get-by-id query.
        var (_, import, _) = await host.PostAsync(Route + "LegacyNetSuiteCustomerImportGetByIdQuery", new { Id = id });
        return import;
    }

    [Fact]
    public async Task ImportsACachedCustomerWithItsChildCardAndSubscriptionThatCentralReadsBack()
    {
        var import = await AddAndProcessAsync("1001", "1002");
        Assert.Equal("Completed", (string)import["Status"]);
        // The customer id is set once the import completes; the error case leaves it null.
        Assert.False(string.IsNullOrEmpty((string)import["ChargifyCustomerId"]));
        // Child 1002 gives the single card, recorded with its Cybersource subscription id and a
        // new payment profile id.
        var card = Assert.Single(import["CreditCards"]);
        Assert.Equal("cs-sub-8001", (string)card["CybersourceSubscriptionId"]);
        Assert.NotNull((string)card["ChargifyCyberSourceUsdPaymentProfileId"]);
        var subscription = Assert.Single(import["Subscriptions"]);
        Assert.Equal("3001", (string)subscription["NetSuiteSubscriptionId"]);

        // The subscription the import created reads back with the evox software product and with
        // the customer the import made.
        var (status, read, _) = await host.PostAsync("/central/Subscription/SubscriptionGetByIdWithMetadataQuery", new { Id = (string)subscription["ChargifySubscriptionId"] });
        Assert.Equal(200, status);
        Assert.Equal("evox", (string)read["Subscription"]["SoftwareProduct"]["Id"]);
        Assert.Equal((string)import["ChargifyCustomerId"], (string)read["Subscription"]["Customer"]["Id"]);
        (status, var summaries, _) = await host.PostAsync("/central/Invoice/InvoiceGetAllLegacySummariesQuery", new { SubscriptionId = (string)subscription["ChargifySubscriptionId"] });
        Assert.Equal(200, status);
        // The legacy invoice summaries for that subscription come back with CS-5002 before
        // CS-5001.
        Assert.Equal(new[] { "CS-5002", "CS-5001" }, summaries.Select(s => (string)s["Number"]));

        (status, var readded, _) = await host.PostAsync(Route + "LegacyNetSuiteCustomerImportReAddCybersourceCardsRequest", new { identifier = new { Id = "1001" }, request = new { }, userId = "u1" });
        Assert.Equal(200, status);
        // Re-adding the cards records a new payment profile id, different from the one the first
        // import made.
        Assert.NotEqual((string)card["ChargifyCyberSourceUsdPaymentProfileId"], (string)readded["CreditCards"][0]["ChargifyCyberSourceUsdPaymentProfileId"]);
    }

    [Fact]
    public async Task AnUnknownCustomerEndsInError()
    {
        var import = await AddAndProcessAsync("8999");
        Assert.Equal("Error", (string)import["Status"]);
        // The error message contains CachedCustomers/8999, the key of the customer that is not in
        // the cache.
        Assert.Contains("CachedCustomers/8999", (string)import["Error"]["Message"]);
        Assert.Null((string)import["ChargifyCustomerId"]);
    }
}
