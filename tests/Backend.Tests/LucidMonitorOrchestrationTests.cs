/*
 * Checks two monitoring orchestrations end to end by creating a run over HTTP and polling the
 * store directly until the run leaves Pending or Running. Each test then asserts on the status and
 * progress of the final record. The account-metric test first changes the account around a metric
 * update, so the run has stale counts to refresh.
 */
using Backend.Host;
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>
/// These orchestrations have no query handler of their own, so their records are read from the store.
/// </summary>
[Collection("host")]
public class LucidMonitorOrchestrationTests
{
    private readonly HostFixture host;

    public LucidMonitorOrchestrationTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// Creates the run with an empty identifier and takes its Id from the response. It reads
    /// collection/Id from the store every 100 ms, up to 300 times (about 30 seconds). It returns
    /// the content as soon as Status is anything other than Pending or Running, so a Failed run is
    /// returned rather than thrown.
    /// </summary>
    private async Task<JObject> RunAsync(string area, string collection, string createRequest, object request)
    {
        var id = (string)(await host.CommandAsync($"{area}/{createRequest}", new { }, request))["Id"];
        var store = host.App.Services.GetRequiredService<LucidStore>();
        for (var wait = 0; wait < 300; wait++)
        {
            var content = store.Get($"{collection}/{id}").Content;
            if ((string)content["Status"] is not ("Pending" or "Running"))
                return content;
            await Task.Delay(100);
        }

        throw new TimeoutException($"{area} {id} did not finish.");
    }

    [Fact]
    public async Task AnAccountMetricRunRefreshesTheDirtyMetrics()
    {
        var (accountId, _, _) = await host.AccountAsync("amr1");
        await host.ClientAsync(accountId, "amr1@client.example.com");
        await host.CommandAsync("AccountMetric/AccountMetricUpdateRequest", new { Id = accountId }, new { });
        // A client is added after the update, so the stored counts are behind when the run starts;
        // the run must clear Dirty and count both clients, hence 2.
        await host.ClientAsync(accountId, "amr1-second@client.example.com");

        // IncludeClean is false, and the run must still finish with nothing left over: HasMore
        // must be false.
        var record = await RunAsync("AccountMetricOrchestration", "AccountMetricOrchestrations", "OrchestrationCreateRequest", new { Input = new { IncludeClean = false } });
        Assert.Equal("Completed", (string)record["Status"]);
        Assert.False((bool)record["Progress"]["HasMore"]);
        var metric = await host.LucidAsync("AccountMetric/AccountMetricGetByIdQuery", new { Id = accountId });
        Assert.Equal((false, 2), ((bool)metric["Dirty"], (int)metric["TotalMetrics"]["ClientCreateCount"]));
    }

    [Fact]
    public async Task ALastOrchestrationMonitorRunCompletes()
    {
        var record = await RunAsync("LastOrchestrationMonitorOrchestration", "LastOrchestrationMonitorOrchestrations", "OrchestrationCreateWithoutInputRequest", new { });
        Assert.Equal("Completed", (string)record["Status"]);
        // A notification must be sent exactly when at least one orchestration is past its warning
        // threshold, so the two values have to agree either way.
        Assert.Equal((int)record["Progress"]["PastWarningThresholdCount"] > 0, (bool)record["Progress"]["NotificationSent"]);
    }
}
