using Bratalor.Salesforce.Domain;
using Stubs.Outbox;

namespace Backend.Tests;

/// <summary>The jobs that read the billing catalogue and the outside services' data that the program ships (Backend/Data, Backend/appsettings.json).</summary>
[Collection("host")]
public class CentralCatalogueDataTests
{
    private readonly HostFixture host;

    public CentralCatalogueDataTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task ListsEverySoftwareProductWithItsPrices()
    {
        var products = await host.OkAsync("/central/SoftwareProduct/SoftwareProductGetAllQuery", new { Currency = "USD" });
        Assert.Equal(11, products.Count());
        var compass2 = products.Single(p => (string)p["Id"] == "compass2");
        Assert.True((decimal)compass2["Subscription"]["MonthPrice"] > 0);
        Assert.NotNull((string)compass2["HandCradle"]["ChargifyPricePointId"]);
    }

    [Fact]
    public async Task ReadsTheShippedCouponOfTheProCompassFamily()
    {
        var coupons = await host.OkAsync("/central/Coupon/CouponGetAllQuery", new { ProductFamilyHandle = "fam_pro_compass" });
        Assert.Contains(coupons, c => (string)c["Code"] == "WELCOME10");
    }

    /// <summary>
    /// The setup run makes the templates, agreement and administrator that the settings name; then a library request
    /// sends its mails through the shipped template. (The settings' Insights distributor maps Insights distributor "1",
    /// which the tests' shared host may have given to a Lucid distributor: that step is seen on a fresh host.)
    /// </summary>
    [Fact]
    public async Task TheSetupRunMakesTheTemplatesAgreementAndAdministratorOfTheSettings()
    {
        var run = await CentralSubscriptionImportOrchestrationTests.RunAsync(host, "SetupOrchestration", new { SetupRootAdministrators = true, SetupEmailTemplates = true, SetupAgreements = true });
        Assert.True("Completed" == (string)run["Status"], run.ToString());
        Assert.Single(await host.OkAsync("/central/Administrator/AdministratorGetAllQuery", new { Email = "root@example.com" }));
        await host.OkAsync("/central/Agreement/AgreementGetByIdQuery", new { Id = "pro" });
        await host.OkAsync("/central/EmailTemplate/EmailTemplateGetByIdQuery", new { Id = "subscriptionwelcomecompass2" });

        var (status, _, _) = await host.PostAsync("/central/LibraryRequest/LibraryRequestItemCreateRequest", new { identifier = new { }, request = new { Item = new { Accountname = "Acme", FirstName = "Ann", LastName = "Lee", Email = "ann.setup@example.com", ItemName = "Setup zinc" } }, userId = "u1" });
        Assert.Equal(204, status);
        Assert.Contains(host.App.Services.GetRequiredService<Outbox>().Sent, m => m.Subject == "Library request: Setup zinc" && m.To == "ann.setup@example.com");
    }

    [Fact]
    public async Task OnlyUnmappedLeavesOutAMappedProProduct()
    {
        await host.PostAsync("/central/ChargifyProProduct/ChargifyProProductAddRequest", new { identifier = new { Id = "p9" }, request = new { Handle = "pro_legacy_reader" }, userId = "u1" });
        Assert.DoesNotContain(await host.OkAsync("/central/ChargifyProProduct/ChargifyProProductGetAllProProducts", new { OnlyUnmapped = true }), p => (string)p["Id"] == "p9");
        Assert.Contains(await host.OkAsync("/central/ChargifyProProduct/ChargifyProProductGetAllProProducts", new { }), p => (string)p["Id"] == "p9");
    }

    [Fact]
    public async Task ARegistrationInvoiceImportsIntoNetSuite()
    {
        var registration = await CentralCatalogue.RegisterAsync(host, "netsuite.lines@example.com");
        var invoiceId = (string)registration["ProcessInfo"]["InvoiceId"];
        var import = await host.OkAsync("/central/InvoiceNetSuiteImport/InvoiceNetSuiteImportAddRequest", new { identifier = new { Id = invoiceId }, request = new { }, userId = "u1" });
        Assert.True("Completed" == (string)import["Status"], import.ToString());
        Assert.False(string.IsNullOrEmpty((string)import["NetSuiteInvoiceId"]));
    }

    /// <summary>A customer changed after a run has its Pro import rerun by the next (incremental) run.</summary>
    [Fact]
    public async Task TheNextCustomerImportRunRerunsTheProImportOfAChangedCustomer()
    {
        var id = await host.CreateCustomerAsync("changed.import@example.com");
        await host.CentralCommandAsync("CustomerProImport/CustomerProImportAddRequest", new { Id = id }, new { });
        await host.CentralRunAsync("CustomerImportOrchestration", "OrchestrationCreateRequest", new { Input = new { Full = true } });
        await Task.Delay(1100); // the service's times are whole seconds: the change comes a second after the import saw the customer
        var runs = (int)(await host.CentralAsync("CustomerProImport/CustomerProImportGetByIdQuery", new { Id = id }))["Metrics"]["RunCount"];

        var customer = await host.CentralAsync("Customer/CustomerGetByIdQuery", new { Id = id });
        await host.CentralCommandAsync("Customer/CustomerChangeContactInfoRequest", new { Id = id, ETag = (string)customer["ETag"] }, new { Name = new { FirstName = "Ann", LastName = "Changed" }, Email = "changed.import@example.com", Phone = "+14155552671" });
        var run = await host.CentralRunAsync("CustomerImportOrchestration", "OrchestrationCreateRequest", new { Input = new { } });
        Assert.True((string)run["Status"] == "Completed", run.ToString());

        var import = await host.CentralAsync("CustomerProImport/CustomerProImportGetByIdQuery", new { Id = id });
        Assert.Equal(runs + 1, (int)import["Metrics"]["RunCount"]);
    }

    /// <summary>
    /// On a fresh host (its own, so that its first customers get the ids that the shipped Salesforce accounts carry), the
    /// metric sync updates the first customer's account and the partner sync sets that customer's Salesforce partner.
    /// </summary>
    [Fact]
    public async Task TheSalesforceSyncsUpdateTheShippedAccountAndPartnerOfAFreshHostsFirstCustomer()
    {
        var fresh = new HostFixture();
        await fresh.InitializeAsync();
        try
        {
            var id = await fresh.CreateCustomerAsync("first.customer@example.com");
            var salesforce = fresh.App.Services.GetRequiredService<SalesforceStore>();
            var account = salesforce.Accounts.Single(a => a.ChargifyCustomerId == id);
            await fresh.CentralCommandAsync("CustomerMetric/CustomerMetricAddRequest", new { Id = id }, new { LucidMetrics = new { FirstScanDate = "2024-01-02T00:00:00", LastScanDate = "2024-03-02T00:00:00", ScanCount = 7 } });

            var metricSync = await fresh.CentralRunAsync("CustomerMetricSyncOrchestration", "OrchestrationCreateRequest", new { Input = new { Full = true } });
            Assert.True((string)metricSync["Status"] == "Completed", metricSync.ToString());
            Assert.Equal(7, account.Metrics.ScanCountLink);

            var partnerSync = await fresh.CentralRunAsync("SalesforcePartnerSyncOrchestration", "OrchestrationCreateRequest", new { Input = new { } });
            Assert.True((string)partnerSync["Status"] == "Completed", partnerSync.ToString());
            var customer = await fresh.CentralAsync("Customer/CustomerGetByIdWithMetadataQuery", new { Id = id });
            Assert.Equal(salesforce.Partners.Single(p => p.AccountId == account.Id).Id, (string)customer["Metadata"]["SalesforcePartnerId"]);
        }
        finally
        {
            await fresh.DisposeAsync();
        }
    }

    /// <summary>
    /// Registrations of Compass 2 and Link Business (libraries and the Link agreement made through their routes) reach
    /// their imports: the Lucid import completes, the Compass one stops at the unpaid invoice, and a referral to the Link
    /// customer stops at the referrer's subscription not being active (no longer "Link Subscription not found").
    /// </summary>
    [Fact]
    public async Task RegistrationsOfOtherSystemsProductsReachTheirImportsUpToThePaymentChecks()
    {
        await host.PostAsync("/central/Agreement/AgreementAddRequest", new { identifier = new { Id = "link" }, request = new { Name = "Link terms", DocumentVersion = "1", Body = "Terms" }, userId = "u1" });
        await host.PostAsync("/central/ChargifyCompass2Product/ChargifyCompass2ProductAddRequest", new { identifier = new { Id = "cp1" }, request = new { Name = "Compass Evox", Handle = "compass_evox" }, userId = "u1" });
        var compassLibrary = (string)(await host.OkAsync("/central/ChargifyCompass2Product/ChargifyCompass2ProductGetByIdQuery", new { Id = "cp1" }))["Name"];
        var distributor = await host.OkAsync("/lucid/Distributor/DistributorCreateRequest", new { identifier = new { }, request = new { Name = "Link source data", Abbreviation = "LS", DescriptionSectionOptionIds = new[] { "1" } }, userId = "u1" });
        await host.OkAsync("/central/ChargifyLucidDistributor/ChargifyLucidDistributorAddRequest", new { identifier = new { Id = (string)distributor["Id"] }, request = new { Name = "Link data library", Handle = "link_data_library" }, userId = "u1" });

        var compass = await CentralCatalogue.RegisterAsync(host, "compass2.data@example.com", product: "compass2", library: compassLibrary);
        var link = await CentralCatalogue.RegisterAsync(host, "link.data@example.com", product: "link_business", library: "Link data library");
        var referrer = (string)link["ProcessInfo"]["CustomerId"];
        var referred = await CentralCatalogue.RegisterAsync(host, "referred.data@example.com", Bratalor.Central.Cloud.Domain.Customer.CustomerReferralCodeCalculator.GetReferralCode(referrer));

        // A registered customer's e-mail is its user's: the e-mail sync copies it to the customer, which the imports send on.
        await CentralSubscriptionImportOrchestrationTests.RunAsync(host, "Auth0EmailSyncOrchestration", new { }, "OrchestrationCreateWithoutInputRequest");
        var run = await CentralSubscriptionImportOrchestrationTests.RunAsync(host, "SubscriptionImportOrchestration", new { Full = true });
        Assert.True("Completed" == (string)run["Status"], run.ToString());
        var lucid = await host.OkAsync("/central/SubscriptionLucidImport/SubscriptionLucidImportGetByIdQuery", new { Id = (string)link["ProcessInfo"]["SubscriptionId"] });
        Assert.True("Completed" == (string)lucid["Status"], lucid.ToString());
        var compassImport = await host.OkAsync("/central/SubscriptionCompassImport/SubscriptionCompassImportGetByIdQuery", new { Id = (string)compass["ProcessInfo"]["SubscriptionId"] });
        Assert.Contains("not paid", (string)compassImport["Error"]["Message"]);

        await CentralSubscriptionImportOrchestrationTests.RunAsync(host, "ReferralBonusOrchestration", new { }, "OrchestrationCreateWithoutInputRequest");
        var imports = await host.OkAsync("/central/ReferralBonusImport/ReferralBonusImportGetAllQuery", new { });
        var bonus = imports.Single(i => (string)i["Referral"]["RegistrationId"] == (string)referred["Id"]);
        Assert.Equal(referrer, (string)bonus["CustomerId"]);
        Assert.Contains("not active", (string)bonus["Error"]["Message"]);
    }
}
