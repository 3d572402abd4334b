/*
 * Reads invoices through Central's Invoice routes in three cases. The first is a cached legacy
 * invoice looked up by legacy customer and invoice id, and the second is the same legacy invoice
 * asked for under another customer. The third is the first invoice of a new pro_evox subscription
 * created through the subscription web client.
 */
namespace Backend.Tests;

[Collection("host")]
public class CentralInvoiceTests
{
    private readonly HostFixture host;

    public CentralInvoiceTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>A cached legacy invoice (Backend/Data/legacy-netsuite-cache.json) read through Central.</summary>
    [Fact]
    public async Task ReadsALegacyInvoiceFromTheCache()
    {
        // The legacy customer id and the legacy invoice id together select the invoice.
        var (status, invoice, _) = await host.PostAsync("/central/Invoice/InvoiceGetLegacyByIdQuery", new { LegacyCustomerId = "1001", LegacyId = "5001" });
        Assert.Equal(200, status);
        Assert.Equal("CS-5001", (string)invoice["Number"]);
        Assert.Equal(52.92m, (decimal)invoice["Total"]);
        Assert.Equal("Jane", (string)invoice["Customer"]["Name"]["FirstName"]);
    }

    [Fact]
    public async Task ALegacyInvoiceOfAnotherCustomerIsNotFound()
    {
        // Invoice 5001 belongs to customer 1001, so asking for it under 1002 gives 404.
        var (status, _, _) = await host.PostAsync("/central/Invoice/InvoiceGetLegacyByIdQuery", new { LegacyCustomerId = "1002", LegacyId = "5001" });
        Assert.Equal(404, status);
    }

    /// <summary>The first invoice of a new subscription (billing stand-in, catalogue of Backend/Data/chargify.json) read through Central: unpaid.</summary>
    [Fact]
    public async Task ReadsTheUnpaidFirstInvoiceOfASubscription()
    {
        var (_, customer, _) = await host.PostAsync("/central/Customer/CustomerCreateRequest", new { identifier = new { }, request = new { Name = new { FirstName = "Ivo", LastName = "Ice" }, Email = "ivo@example.com", Phone = "+14155552675" }, userId = "u1" });
        // The subscription is created directly through the web client, with the Central customer
        // id parsed as a long.
        var subscription = await host.App.Services.GetRequiredService<Bratalor.Chargify.Domain.Subscription.ISubscriptionWebClient>().HandleAsync(
            new Bratalor.Chargify.Domain.Subscription.Commands.SubscriptionCommand<Bratalor.Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest>(new(),
                new() { CustomerId = long.Parse((string)customer["Id"]), ProductHandle = "pro_evox", PaymentCollectionMethod = "remittance" }));
        var store = host.App.Services.GetRequiredService<Bratalor.Chargify.Domain.ChargifyStore>();
        // Single throws unless the new subscription has exactly one invoice in ChargifyStore.
        var uid = store.Read(() => store.Invoices.Single(i => i.SubscriptionId == subscription.Id).Uid);

        var (status, invoice, _) = await host.PostAsync("/central/Invoice/InvoiceGetByIdQuery", new { Id = uid });
        Assert.Equal(200, status);
        // A total of 99 with status "open" shows that the first invoice is not yet paid.
        Assert.Equal(99m, (decimal)invoice["Total"]);
        Assert.Equal("open", (string)invoice["Status"]);
    }
}
