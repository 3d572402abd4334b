/*
 * Creates a customer through Central, then starts customer orchestrations over HTTP and polls each
 * one until it leaves Pending and Running, checking that it ends Completed. Every class in the
 * "host" collection shares one HostFixture instance, so customers made here and by the other
 * classes live in the same host.
 */
namespace Backend.Tests;

/// <summary>The customer orchestrations (import, metric sync, cache, e-mail sync) created over HTTP run to completion.</summary>
[Collection("host")]
public class CentralCustomerOrchestrationTests
{
    private readonly HostFixture host;

    public CentralCustomerOrchestrationTests(HostFixture host)
    {
        this.host = host;
    }

    [Theory]
    [InlineData("CustomerImportOrchestration", "OrchestrationCreateRequest")]
    [InlineData("CustomerMetricSyncOrchestration", "OrchestrationCreateRequest")]
    [InlineData("CacheOrchestration", "OrchestrationCreateRequest")]
    [InlineData("Auth0EmailSyncOrchestration", "OrchestrationCreateWithoutInputRequest")]
    public async Task RunsToCompletion(string area, string create)
    {
        await host.CreateCustomerAsync($"{area.ToLowerInvariant()}@example.com");
        await Task.Delay(1100);

        // Every case sends Input.Full = true, including the create-without-input route of the
        // e-mail sync.
        var record = await host.CentralRunAsync(area, create, new { Input = new { Full = true } });
        // The whole record is the assertion message, so a Failed run shows its full JSON.
        Assert.True((string)record["Status"] == "Completed", record.ToString());
    }

    [Fact]
    public async Task TheImportSkipsACustomerWithNoImportsAndTheCacheKeepsItsCopy()
    {
        var id = await host.CreateCustomerAsync("orchestrated@example.com");
        await Task.Delay(1100);

        var import = await host.CentralRunAsync("CustomerImportOrchestration", "OrchestrationCreateRequest", new { Input = new { Full = true } });
        await host.CentralRunAsync("CacheOrchestration", "OrchestrationCreateRequest", new { Input = new { Full = true } });

        // SkippedCount is only checked as at least 1, because other tests in the shared host also
        // create customers that the full import sees.
        Assert.True((int)import["Progress"]["SkippedCount"] >= 1, import.ToString());
        // The cached query runs after the CacheOrchestration run, and the cached customer's Id
        // must equal the id created above.
        Assert.Equal(id, (string)(await host.CentralAsync("Customer/CachedCustomerWithMetadataGetByIdQuery", new { Id = id }))["Id"]);
    }
}
