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

    /// <summary>The payment plan runs (and the orchestration monitor) created over HTTP are run to completion by the host.</summary>
    [Theory]
    [InlineData("PaymentPlanCreatorOrchestration", "OrchestrationCreateRequest")]
    [InlineData("PaymentPlanProcessorOrchestration", "OrchestrationCreateRequest")]
    [InlineData("LastOrchestrationMonitorOrchestration", "OrchestrationCreateWithoutInputRequest")]
    public async Task OrchestrationsRunToCompletion(string area, string create)
    {
        var (status, created, _) = await host.PostAsync($"/central/{area}/{create}", new { identifier = new { }, request = new { Input = new { Full = true } }, userId = "u1" });
        Assert.Equal(200, status);

        JToken run = null;
        for (var i = 0; i < 100 && (string)run?["Status"] is null or "Pending" or "Running"; i++)
        {
            await Task.Delay(100);
            (_, run, _) = await host.PostAsync($"/central/{area}/OrchestrationSequentialGetByIdQuery", new { Id = (string)created["Id"] });
        }

        Assert.Equal("Completed", (string)run["Status"]);
    }
}
