/*
 * Holds the extension methods that the Lucid tests use to post to the host, followed by tests of
 * the setup orchestration. LucidAsync posts a request and asserts the status. CommandAsync wraps a
 * command's identifier and request with the fixed caller u1. RunAsync creates an orchestration and
 * polls its sequential get-by-id query until the run finishes.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>Posting to Lucid routes, and waiting for an orchestration created over HTTP to finish.</summary>
public static class Lucid
{
    /// <summary>
    /// Asserts the status, putting the route, actual status and body in the failure message, and
    /// returns the body even for an expected error status so tests can inspect it.
    /// </summary>
    public static async Task<JToken> LucidAsync(this HostFixture host, string route, object body, int status = 200)
    {
        var (actual, result, _) = await host.PostAsync("/lucid/" + route, body);
        Assert.True(status == actual, $"{route}: {actual} {result}");
        return result;
    }

    /// <summary>
    /// Every command is sent as user u1; tests rely on this when they check CreatedByUserId.
    /// </summary>
    public static Task<JToken> CommandAsync(this HostFixture host, string route, object identifier, object request, int status = 200) =>
        host.LucidAsync(route, new { identifier, request, userId = "u1" }, status);

    /// <summary>Creates the orchestration and reads it by id until it is no longer Pending or Running.</summary>
    public static async Task<JToken> RunAsync(this HostFixture host, string area, string createRequest, object request)
    {
        // Polls every 100 ms, up to 300 times (about 30 seconds), with history included; a Failed
        // or other final status is returned rather than thrown, so callers assert on it.
        var id = (string)(await host.CommandAsync($"{area}/{createRequest}", new { }, request))["Id"];
        for (var wait = 0; wait < 300; wait++)
        {
            var record = await host.LucidAsync($"{area}/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = true });
            if ((string)record["Status"] is not ("Pending" or "Running"))
                return record;
            await Task.Delay(100);
        }

        throw new TimeoutException($"{area} {id} did not finish.");
    }
}

[Collection("host")]
public class LucidOrchestrationTests
{
    private readonly HostFixture host;

    public LucidOrchestrationTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task ASetupOrchestrationCompletesAndIsReadBackAsTheLast()
    {
        var record = await host.RunAsync("SetupOrchestration", "OrchestrationCreateRequest", new { Input = new { SetupCosmosDb = true } });
        Assert.Equal("Completed", (string)record["Status"]);
        Assert.True((bool)record["Input"]["SetupCosmosDb"]);
        // The input is echoed back with the caller's id filled in from the command's userId.
        Assert.Equal("u1", (string)record["Input"]["CreatedByUserId"]);
        Assert.NotEmpty(record["History"]);

        // The last-run query returns the run just made.
        var last = await host.LucidAsync("SetupOrchestration/OrchestrationSequentialGetLastQuery", new { });
        Assert.Equal((string)record["Id"], (string)last["Id"]);
        // The last-run read has no history, or an empty one, unlike the get-by-id read with
        // IncludeHistory.
        Assert.False(last["History"]?.HasValues ?? false);
    }

    [Fact]
    public async Task ASetupOfTheRootAdministratorsMakesTheOneInTheSettings()
    {
        Assert.Equal("Completed", (string)(await host.RunAsync("SetupOrchestration", "OrchestrationCreateRequest", new { Input = new { SetupRootAdministrators = true } }))["Status"]);
        var all = await host.LucidAsync("Administrator/AdministratorGetAllQuery", new { SearchText = "Root" });
        // Other administrators may match the search, so the root one is picked by its full name.
        var root = all.Single(a => (string)a["Name"]["FirstName"] == "Lucid" && (string)a["Name"]["LastName"] == "Root");
        Assert.Contains("LucidSystemAdmin", root["Roles"].Select(r => (string)r));
    }

    [Fact]
    public async Task ACreateWithoutTheCallerIsRefusedAndAnUnknownIdIsNotFound()
    {
        // Without userId the create is refused with 400.
        await host.LucidAsync("SetupOrchestration/OrchestrationCreateRequest", new { request = new { Input = new { } } }, 400);
        // An unknown id gives 404 rather than an empty record.
        await host.LucidAsync("SetupOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = "none" }, 404);
    }
}
