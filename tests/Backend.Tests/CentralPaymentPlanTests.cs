/*
 * Creates a customer, a card payment profile and a pro_evox subscription, imports a legacy payment
 * plan for that subscription, and reads plans through Central's payment plan routes. A theory
 * starts orchestration runs over HTTP and polls each until it leaves Pending and Running. Each
 * test builds its own customer, profile, subscription and plan.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

[Collection("host")]
public class CentralPaymentPlanTests
{
    private readonly HostFixture host;

    public CentralPaymentPlanTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// A legacy payment plan import for an Evox subscription (paid by card, billed by remittance) creates the plan's
    /// financial subscription, which reads back as the payment plan of that product subscription.
    /// </summary>
    [Fact]
    public async Task ImportsALegacyPaymentPlanAndReadsThePlanBack()
    {
        var (_, customer, _) = await host.PostAsync("/central/Customer/CustomerCreateRequest", new { identifier = new { }, request = new { Name = new { FirstName = "Fin", LastName = "Plan" }, Email = "fin@example.com", Phone = "+14155552677" }, userId = "u1" });
        // The payment profile is created for the new customer with a card, expiry and billing
        // address; its id becomes the subscription's PaymentProfileId.
        var (_, profile, _) = await host.PostAsync("/central/PaymentProfile/PaymentProfileCreateRequest", new
        {
            identifier = new { },
            request = new
            {
                CustomerId = (string)customer["Id"], Name = new { FirstName = "Fin", LastName = "Plan" }, CardNumber = "4111111111111111", ExpirationYear = 2030, ExpirationMonth = 12,
                CardType = "visa", Cvv = "123", BillingAddress = new { Line1 = "1 Main St", City = "Austin", Subdivision = "TX", PostalCode = "78701", Country = "US" }
            },
            userId = "u1"
        });
        // The subscription is created with that profile and with remittance collection, and its
        // numeric id, as text, becomes the import id.
        var subscription = await host.App.Services.GetRequiredService<Bratalor.Chargify.Domain.Subscription.ISubscriptionWebClient>().HandleAsync(
            new Bratalor.Chargify.Domain.Subscription.Commands.SubscriptionCommand<Bratalor.Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest>(new(),
                new() { CustomerId = long.Parse((string)customer["Id"]), ProductHandle = "pro_evox", PaymentProfileId = long.Parse((string)profile["Id"]), PaymentCollectionMethod = "remittance" }));

        // A legacy plan with 600 financed at 50 a month, starting one day after now. The import
        // completes at once and returns the plan's FinancialSubscriptionId.
        var (status, import, _) = await host.PostAsync("/central/PaymentPlanImport/PaymentPlanImportAddRequest", new
        {
            identifier = new { Id = subscription.Id.ToString() },
            request = new { IsLegacy = true, FinancedAmount = 600m, FinancedMonthlyPaymentAmount = 50m, FinancedPlanStartDate = DateTime.UtcNow.AddDays(1), Currency = "USD" },
            userId = "u1"
        });
        Assert.Equal(200, status);
        Assert.Equal("Completed", (string)import["Status"]);

        // The plan is read by its financial subscription id and must point back to the product
        // subscription it finances.
        var (_, plan, _) = await host.PostAsync("/central/PaymentPlan/PaymentPlanGetByIdQuery", new { Id = (string)import["FinancialSubscriptionId"] });
        Assert.Equal(subscription.Id.ToString(), (string)plan["ProductSubscriptionId"]);
        Assert.Equal("USD", (string)plan["Currency"]);
    }

    /// <summary>
    /// A customer's plan on hold whose status is Failed Payment (not processable) is listed when the caller asks for
    /// processable plans in all statuses, as without a customer id.
    /// </summary>
    [Fact]
    public async Task ACustomersPlansInAllStatusesAreListedWhenAsked()
    {
        var (_, customer, _) = await host.PostAsync("/central/Customer/CustomerCreateRequest", new { identifier = new { }, request = new { Name = new { FirstName = "Flo", LastName = "Plan" }, Email = "flo.plan@example.com", Phone = "+14155552677" }, userId = "u1" });
        var (_, profile, _) = await host.PostAsync("/central/PaymentProfile/PaymentProfileCreateRequest", new
        {
            identifier = new { },
            request = new
            {
                CustomerId = (string)customer["Id"], Name = new { FirstName = "Flo", LastName = "Plan" }, CardNumber = "4111111111111111", ExpirationYear = 2030, ExpirationMonth = 12,
                CardType = "visa", Cvv = "123", BillingAddress = new { Line1 = "1 Main St", City = "Austin", Subdivision = "TX", PostalCode = "78701", Country = "US" }
            },
            userId = "u1"
        });
        var subscription = await host.App.Services.GetRequiredService<Bratalor.Chargify.Domain.Subscription.ISubscriptionWebClient>().HandleAsync(
            new Bratalor.Chargify.Domain.Subscription.Commands.SubscriptionCommand<Bratalor.Chargify.Domain.Subscription.Commands.Requests.SubscriptionCreateRequest>(new(),
                new() { CustomerId = long.Parse((string)customer["Id"]), ProductHandle = "pro_evox", PaymentProfileId = long.Parse((string)profile["Id"]), PaymentCollectionMethod = "remittance" }));
        var (_, import, _) = await host.PostAsync("/central/PaymentPlanImport/PaymentPlanImportAddRequest", new
        {
            identifier = new { Id = subscription.Id.ToString() },
            request = new { IsLegacy = true, FinancedAmount = 600m, FinancedMonthlyPaymentAmount = 50m, FinancedPlanStartDate = DateTime.UtcNow.AddDays(1), Currency = "USD" },
            userId = "u1"
        });
        // The plan id is the financial subscription's id, parsed below as the metadata resource
        // id.
        var planId = (string)import["FinancialSubscriptionId"];
        // Sets the "Financed Plan Status" metadata of the plan's subscription to "Failed Payment"
        // directly through the metadata web client.
        await host.App.Services.GetRequiredService<Bratalor.Chargify.Domain.Metadata.IMetadataWebClient>().HandleAsync(
            new Bratalor.Chargify.Domain.Metadata.Commands.MetadataCommand<Bratalor.Chargify.Domain.Metadata.Commands.Requests.MetadataChangeRequest>(
                new() { ResourceType = "subscriptions", ResourceId = long.Parse(planId) }, new() { Name = "Financed Plan Status", Value = "Failed Payment" }));

        // The query is filtered to this customer and asks for processable plans in all statuses.
        // Assert.Single picks the plan out by id, so other plans may be listed as well.
        var (status, plans, _) = await host.PostAsync("/central/PaymentPlan/PaymentPlanGetAllQuery", new { CustomerId = (string)customer["Id"], CanProcess = true, CanProcessIncludeAllStatuses = true });
        Assert.Equal(200, status);
        var plan = Assert.Single(plans, p => (string)p["Id"] == planId);
        // The metadata value "Failed Payment" reads back as the status FailedPayment.
        Assert.Equal("FailedPayment", (string)plan["Status"]);
    }

    /// <summary>The payment plan runs (and the orchestration monitor) created over HTTP are run to completion by the host.</summary>
    [Theory]
    [InlineData("PaymentPlanCreatorOrchestration", "OrchestrationCreateRequest")]
    [InlineData("PaymentPlanProcessorOrchestration", "OrchestrationCreateRequest")]
    [InlineData("LastOrchestrationMonitorOrchestration", "OrchestrationCreateWithoutInputRequest")]
    public async Task OrchestrationsRunToCompletion(string area, string create)
    {
        // Every case sends Input.Full = true, the monitor's no-input create included.
        var (status, created, _) = await host.PostAsync($"/central/{area}/{create}", new { identifier = new { }, request = new { Input = new { Full = true } }, userId = "u1" });
        Assert.Equal(200, status);

        JToken run = null;
        // run starts null, so the loop polls at least once, 100 ms apart and up to 100 times. A
        // run still going after that fails the Completed assertion.
        for (var i = 0; i < 100 && (string)run?["Status"] is null or "Pending" or "Running"; i++)
        {
            await Task.Delay(100);
            (_, run, _) = await host.PostAsync($"/central/{area}/OrchestrationSequentialGetByIdQuery", new { Id = (string)created["Id"] });
        }

        Assert.Equal("Completed", (string)run["Status"]);
    }
}
