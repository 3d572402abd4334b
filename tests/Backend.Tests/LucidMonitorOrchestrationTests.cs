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
    public async Task AnAccountMetricRunCompletes()
    {
        var record = await RunAsync("AccountMetricOrchestration", "AccountMetricOrchestrations", "OrchestrationCreateRequest", new { Input = new { IncludeClean = true } });
        Assert.Equal("Completed", (string)record["Status"]);
        Assert.False((bool)record["Progress"]["HasMore"]);
    }

    [Fact]
    public async Task ALastOrchestrationMonitorRunCompletes()
    {
        var record = await RunAsync("LastOrchestrationMonitorOrchestration", "LastOrchestrationMonitorOrchestrations", "OrchestrationCreateWithoutInputRequest", new { });
        Assert.Equal("Completed", (string)record["Status"]);
        Assert.Equal((int)record["Progress"]["PastWarningThresholdCount"] > 0, (bool)record["Progress"]["NotificationSent"]);
    }
}
