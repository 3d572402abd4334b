/*
 * Starts the scan count orchestration over HTTP, polls it until it ends, then reads one account's
 * monthly count through the session counter routes.
 */
namespace Backend.Tests;

[Collection("host")]
public class CentralScanCountOrchestrationTests
{
    private readonly HostFixture host;

    public CentralScanCountOrchestrationTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>The run counts Compass sessions of Backend/Data/compass.json through the session counter's handlers.</summary>
    [Fact]
    public async Task RunsToCompletionAndRecordsTheSessionCounts()
    {
        var (status, created, _) = await host.PostAsync("/central/ScanCountOrchestration/OrchestrationCreateRequest", new { identifier = new { }, request = new { Input = new { } }, userId = "u1" });
        Assert.Equal(200, status);
        var id = (string)created["Id"];
        string state = null;
        // Polls every 100 ms for at most 300 tries, about 30 seconds. The state stays null until
        // the first read.
        for (var i = 0; i < 300 && state is not ("Completed" or "Failed"); i++)
        {
            await Task.Delay(100);
            state = (string)(await host.PostAsync("/central/ScanCountOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id })).Body["Status"];
        }

        Assert.Equal("Completed", state);
        // Month ids count from January 2008, so id 193 is January 2024.
        var (_, january, _) = await host.PostAsync("/sessioncounter/AccountMonthlyScanCount/AccountMonthlyScanCountGetByIdQuery",
            new { ProgramId = "compass", AccountId = "a1", Id = "193" });
        Assert.True((int)january["ScanCount"] > 0);
    }
}
