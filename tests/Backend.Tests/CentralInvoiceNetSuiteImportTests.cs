/*
 * Creates a Central customer and a pro_evox subscription through the subscription web client, then
 * takes the uid of that subscription's invoice from ChargifyStore and imports it over Central
 * routes into NetSuiteStore. The tests check the imported invoice and customer, a rerun that
 * brings in the payment once the invoice is marked paid, the orchestration path, and refused
 * requests.
 */
using Bratalor.Chargify.Domain;
using Bratalor.Chargify.Domain.Subscription;
using Bratalor.Chargify.Domain.Subscription.Commands;
using Bratalor.Chargify.Domain.Subscription.Commands.Requests;
using Bratalor.NetSuite2.Domain;
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

[Collection("host")]
public class CentralInvoiceNetSuiteImportTests
{
    private readonly HostFixture host;

    public CentralInvoiceNetSuiteImportTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// A customer created through Central and a subscription to the catalogue's Evox product (Backend/Data/chargify.json)
    /// in the billing stand-in, which issues its first invoice unpaid; the invoice's uid.
    /// </summary>
    private async Task<string> NewInvoiceAsync(string email)
    {
        var (status, customer, _) = await host.PostAsync("/central/Customer/CustomerCreateRequest", new { identifier = new { }, request = new { Name = new { FirstName = "Nia", LastName = "Suite" }, Email = email, Phone = "+14155552674" }, userId = "u1" });
        Assert.Equal(200, status);
        // The Central customer id parses as a long and becomes the subscription's CustomerId;
        // remittance is the collection method.
        var subscription = await host.App.Services.GetRequiredService<ISubscriptionWebClient>().HandleAsync(new SubscriptionCommand<SubscriptionCreateRequest>(new SubscriptionIdentifier(),
            new SubscriptionCreateRequest { CustomerId = long.Parse((string)customer["Id"]), ProductHandle = "pro_evox", PaymentCollectionMethod = "remittance" }));
        var store = host.App.Services.GetRequiredService<ChargifyStore>();
        // Reads inside store.Read; Single throws unless exactly one invoice belongs to the new
        // subscription.
        return store.Read(() => store.Invoices.Single(i => i.SubscriptionId == subscription.Id).Uid);
    }

    [Fact]
    public async Task ImportsAnInvoiceIntoNetSuiteAndItsPaymentOnARerun()
    {
        var uid = await NewInvoiceAsync("nia.import@example.com");

        // The add uses the invoice uid as its id and imports at once, so its own response holds
        // the status, type and NetSuite ids.
        var (status, import, _) = await host.PostAsync("/central/InvoiceNetSuiteImport/InvoiceNetSuiteImportAddRequest", new { identifier = new { Id = uid }, request = new { }, userId = "u1" });
        Assert.Equal(200, status);
        Assert.Equal("Completed", (string)import["Status"]);
        Assert.Equal("SubscriptionInitial", (string)import["Type"]);
        var netSuite = host.App.Services.GetRequiredService<NetSuiteStore>();
        // The imported invoice is looked up in NetSuiteStore by the returned id. Its entity must
        // be the returned NetSuite customer, and its line amounts must add up to 99.
        var netSuiteInvoice = netSuite.Invoices[(string)import["NetSuiteInvoiceId"]];
        Assert.Equal((string)import["NetSuiteCustomerId"], netSuiteInvoice.Entity.Id);
        Assert.Equal(99d, netSuiteInvoice.Item.Sum(i => i.Amount));

        // Marks the invoice paid in ChargifyStore, then reruns with the ETag from the add
        // response, so the rerun can bring in the payment.
        host.App.Services.GetRequiredService<ChargifyStore>().MarkInvoicePaid(uid);
        (status, import, _) = await host.PostAsync("/central/InvoiceNetSuiteImport/InvoiceNetSuiteImportRerunRequest", new { identifier = new { Id = uid, ETag = (string)import["ETag"] }, request = new { }, userId = "u1" });
        Assert.Equal(200, status);
        var (_, read, _) = await host.PostAsync("/central/InvoiceNetSuiteImport/InvoiceNetSuiteImportGetByIdQuery", new { Id = uid });
        // Exactly one payment import is expected, with a NetSuite customer payment of 99; a
        // RunCount of 2 counts the add and the rerun.
        var payment = Assert.Single(read["PaymentImports"]);
        Assert.Equal(99d, netSuite.CustomerPayments[(string)payment["NetSuiteCustomerPaymentId"]].Payment);
        Assert.Equal(2, (int)read["Metrics"]["RunCount"]);
    }

    [Fact]
    public async Task TheOrchestrationImportsTheInvoicesItIsGivenAndCompletes()
    {
        var uid = await NewInvoiceAsync("nia.orchestrated@example.com");

        // The orchestration gets the uid in InvoiceIdsToImport instead of a Full input.
        var (status, created, _) = await host.PostAsync("/central/InvoiceNetSuiteImportOrchestration/OrchestrationCreateRequest", new { identifier = new { }, request = new { Input = new { InvoiceIdsToImport = new[] { uid } } }, userId = "u1" });
        Assert.Equal(200, status);
        JToken run = null;
        // Polls up to 100 times, 100 ms apart, until the status is set and is neither Pending nor
        // Running.
        for (var i = 0; i < 100 && (string)run?["Status"] is null or "Pending" or "Running"; i++)
        {
            await Task.Delay(100);
            (_, run, _) = await host.PostAsync("/central/InvoiceNetSuiteImportOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = (string)created["Id"] });
        }

        Assert.Equal("Completed", (string)run["Status"]);
        // A CompletedCount of 1 matches the single uid given.
        Assert.Equal(1, (int)run["Progress"]["CompletedCount"]);
    }

    [Fact]
    public async Task OnlyAnImportInErrorCanBeCompletedByAUser()
    {
        var uid = await NewInvoiceAsync("nia.user@example.com");
        var (_, import, _) = await host.PostAsync("/central/InvoiceNetSuiteImport/InvoiceNetSuiteImportAddRequest", new { identifier = new { Id = uid }, request = new { }, userId = "u1" });

        // Only an import in Error may be completed by a user. This one was just added without
        // error, so the request gives 422.
        var (status, _, _) = await host.PostAsync("/central/InvoiceNetSuiteImport/InvoiceNetSuiteImportCompletedForUserRequest", new { identifier = new { Id = uid, ETag = (string)import["ETag"] }, request = new { }, userId = "u1" });
        Assert.Equal(422, status);
    }

    [Fact]
    public async Task AnUnknownInvoiceIsNotImported()
    {
        // No invoice has the uid inv_none, so the add gives 404.
        var (status, _, _) = await host.PostAsync("/central/InvoiceNetSuiteImport/InvoiceNetSuiteImportAddRequest", new { identifier = new { Id = "inv_none" }, request = new { }, userId = "u1" });
        Assert.Equal(404, status);
    }
}
