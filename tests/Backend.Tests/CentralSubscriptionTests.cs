/*
 * Drives Central's subscription endpoints over HTTP against the host shared by the "host"
 * collection. Each test first registers a subscription with an email address of its own through
 * SubscriptionIdAsync, then reads, changes, upgrades, cancels or imports it and checks the status
 * code or body that comes back. The service credit tests also issue a credit through a billing
 * client taken straight from the host's services, and one of them polls an import orchestration
 * until it ends.
 */
namespace Backend.Tests;

/// <summary>
/// xUnit runs the tests of one collection one after another on the same fixture, so data made by
/// one test is still there for the next.
/// </summary>
[Collection("host")]
public class CentralSubscriptionTests
{
    private readonly HostFixture host;

    public CentralSubscriptionTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// Registers with the given email and takes the subscription id out of the ProcessInfo part of
    /// the registration response; every test below starts from this id.
    /// </summary>
    private async Task<string> SubscriptionIdAsync(string email) =>
        (string)(await CentralCatalogue.RegisterAsync(host, email))["ProcessInfo"]["SubscriptionId"];

    /// <summary>The registered subscription is read back unpaid (the billing stand-in collects nothing) and its next billing date moves.</summary>
    [Fact]
    public async Task ARegisteredSubscriptionIsReadBackAndItsNextBillingDateMoves()
    {
        var id = await SubscriptionIdAsync("sub.next@example.com");
        var subscription = await host.OkAsync("/central/Subscription/SubscriptionGetByIdQuery", new { Id = id });
        Assert.Equal("evox", (string)subscription["SoftwareProduct"]["Id"]);
        // A freshly registered subscription is read back as past_due, not active, because no
        // payment has been collected for it.
        Assert.Equal("past_due", (string)subscription["Status"]);

        // A date 45 days after today at midnight UTC, so it is in the future and the change is
        // accepted.
        var next = DateTime.UtcNow.Date.AddDays(45);
        var changed = await host.OkAsync("/central/Subscription/SubscriptionChangePaymentNextBillingDateRequest", new { identifier = new { Id = id }, request = new { NextBillingDate = next } });
        Assert.Equal(next, (DateTime)changed["Payment"]["NextBillingDate"]);
        // A date one day in the past is refused with 400, so the endpoint checks the date before
        // it changes anything.
        var (status, _, _) = await host.PostAsync("/central/Subscription/SubscriptionChangePaymentNextBillingDateRequest", new { identifier = new { Id = id }, request = new { NextBillingDate = DateTime.UtcNow.AddDays(-1) } });
        Assert.Equal(400, status);
    }

    /// <summary>Upgrades and recurring add-ons refuse what the subscription cannot take.</summary>
    [Theory]
    [InlineData("SubscriptionUpgradeRequest", "{\"SoftwareProductId\":\"evox\",\"Method\":\"TerminateAndKeepRenewalDateAndRemoveSetupFee\"}", 422)]
    [InlineData("SubscriptionUpgradeRequest", "{\"SoftwareProductId\":\"nosuch\",\"Method\":\"CancelAndRemoveSetupFeeAndChargeForFirstMonth\"}", 404)]
    [InlineData("SubscriptionAddReoccurringAddonRequest", "{\"ReoccurringAddonId\":\"compasspro\"}", 404)]
    [InlineData("SubscriptionPreviewAddReoccurringAddonRequest", "{}", 400)]
    [InlineData("SubscriptionRemoveReoccurringAddonRequest", "{\"ReoccurringAddonId\":\"compasspro\"}", 422)]
    public async Task UpgradesAndAddonsRefuseWhatDoesNotApply(string request, string body, int expected)
    {
        var id = await SubscriptionIdAsync($"sub.{request.Length}.{body.Length}@example.com");
        // The body string is parsed into a JObject so that each row can send a request of a
        // different shape under the same identifier.
        var (status, answer, _) = await host.PostAsync("/central/Subscription/" + request, new { identifier = new { Id = id }, request = Newtonsoft.Json.Linq.JObject.Parse(body) });
        Assert.True(expected == status, $"{status} {answer}");
    }

    /// <summary>A canceled subscription is not upgraded; the service credit import run of a named subscription completes.</summary>
    [Fact]
    public async Task ACanceledSubscriptionIsNotUpgradedAndItsServiceCreditsImport()
    {
        var id = await SubscriptionIdAsync("sub.cancel@example.com");
        await host.OkAsync("/central/Subscription/SubscriptionCancelRequest", new { identifier = new { Id = id }, request = new { CancellationMessage = "moving" } });
        var (status, _, _) = await host.PostAsync("/central/Subscription/SubscriptionUpgradeRequest", new { identifier = new { Id = id }, request = new { SoftwareProductId = "elite", Method = "CancelAndRemoveSetupFeeAndChargeForFirstMonth" } });
        // The upgrade is refused with 422 because the subscription has just been canceled.
        Assert.Equal(422, status);

        var run = await host.OkAsync("/central/SubscriptionServiceCreditNetSuiteImportOrchestration/OrchestrationCreateRequest", new { identifier = new { }, request = new { Input = new { SubscriptionIdsToImport = new[] { id } } } });
        Newtonsoft.Json.Linq.JToken record = null;
        // Polls at most 100 times, 100 ms apart, which is about ten seconds; record is null before
        // the first read, so the null-conditional keeps the loop going until a status is known.
        for (var i = 0; i < 100 && (string)record?["Status"] is not ("Completed" or "Failed"); i++)
        {
            await Task.Delay(100);
            record = await host.OkAsync("/central/SubscriptionServiceCreditNetSuiteImportOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = (string)run["Id"] });
        }

        Assert.Equal("Completed", (string)record["Status"]);
        // Exactly one subscription was named, so it must end up counted once, either as completed
        // or as an error; the run itself completes in both cases.
        Assert.Equal(1, (int)record["Progress"]["CompletedCount"] + (int)record["Progress"]["ErrorCount"]);
        var import = await host.OkAsync("/central/SubscriptionServiceCreditNetSuiteImport/SubscriptionServiceCreditNetSuiteImportGetByIdQuery", new { Id = id });
        Assert.Equal(id, (string)import["Id"]);
    }

    /// <summary>A service credit to book for a customer whose NetSuite import failed (no NetSuite customer id) stops at that import.</summary>
    [Fact]
    public async Task AServiceCreditImportStopsAtAFailedCustomerNetSuiteImport()
    {
        var id = await SubscriptionIdAsync("sub.credit.nocustomer@example.com");
        var customerId = (string)(await host.OkAsync("/central/Subscription/SubscriptionGetByIdQuery", new { Id = id }))["Customer"]["Id"];
        // The customer import must end in Error so that no NetSuite customer id is stored for this
        // customer.
        var customerImport = await host.OkAsync("/central/CustomerNetSuiteImport/CustomerNetSuiteImportAddRequest", new { identifier = new { Id = customerId }, request = new { Currency = "GBP" } });
        Assert.Equal("Error", (string)customerImport["Status"]);
        var billing = host.App.Services.GetRequiredService<Bratalor.Chargify.Domain.Subscription.ISubscriptionWebClient>();
        // The credit is issued through the billing client itself rather than through Central;
        // long.Parse needs the Central subscription id to be numeric.
        await billing.HandleAsync(new Bratalor.Chargify.Domain.Subscription.Commands.SubscriptionCommand<Bratalor.Chargify.Domain.Subscription.Commands.Requests.SubscriptionIssueServiceCreditRequest>(new(long.Parse(id)), new() { Amount = 25, Memo = "goodwill" }));

        var import = await host.OkAsync("/central/SubscriptionServiceCreditNetSuiteImport/SubscriptionServiceCreditNetSuiteImportAddRequest", new { identifier = new { Id = id }, request = new { } });
        Assert.Equal("Error", (string)import["Status"]);
        Assert.Contains("does not contain a NS Customer Id", (string)import["Error"]["Message"]);
    }
}
