using Backend.Host;
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>Insights orchestrations (and the queued migration) created over HTTP and run by the host's runner.</summary>
[Collection("host")]
public class InsightsOrchestrationTests
{
    private readonly HostFixture host;

    public InsightsOrchestrationTests(HostFixture host)
    {
        this.host = host;
    }

    private async Task<JToken> RunAsync(string area, string name, object request)
    {
        var (status, created, _) = await host.PostAsync($"/insights/{area}/{name}", new { identifier = new { }, request, userId = "u1" });
        Assert.True(status == 200, created.ToString());
        var store = host.App.Services.GetRequiredService<InsightsStore>();
        for (var i = 0; i < 100 && store.Get($"{area}s/{created["Id"]}")?.Content.Value<string>("Status") is not ("Completed" or "Failed"); i++)
            await Task.Delay(100);
        // An orchestration without a reader of its own (the last orchestration monitor) is read from the store.
        var (read, run, _) = await host.PostAsync($"/insights/{area}/OrchestrationSequentialGetByIdQuery", new { Id = (string)created["Id"] });
        return read == 200 ? run : store.Get($"{area}s/{created["Id"]}").Content;
    }

    [Fact]
    public async Task SyncsEnglishTextsAndExportsThemForTranslation()
    {
        var id = "tpl" + Guid.NewGuid().ToString("N");
        await host.PostAsync("/insights/EmailTemplate/EmailTemplateAddRequest", new { identifier = new { Id = id }, request = new { Subject = "Welcome aboard", Body = "<p>Hi</p>" }, userId = "u1" });
        var sync = await RunAsync("EnglishTextSyncOrchestration", "OrchestrationCreateRequest", new { Input = new { FullScan = true } });
        Assert.Equal("Completed", (string)sync["Status"]);
        var (_, text, _) = await host.PostAsync("/insights/EnglishText/EnglishTextGetByIdQuery", new { Id = $"emailtemplates.{id}.subject" });
        Assert.Equal("Welcome aboard", (string)text["Text"]);

        var export = await RunAsync("TextTranslationExportOrchestration", "OrchestrationCreateRequest", new { Input = new { Language = "es", Types = new[] { "EmailTemplateSubject" } } });
        Assert.Equal("Completed", (string)export["Status"]);
        var (_, _, file) = await host.PostAsync("/insights/TextTranslationExportOrchestration/TextTranslationExportOrchestrationGetLocalizationFileQuery", new { Id = (string)export["Id"] });
        Assert.Contains($"<trans-unit id=\"emailtemplates.{id}.subject\">", await file.Content.ReadAsStringAsync());

        var (_, last, _) = await host.PostAsync("/insights/LastOrchestration/LastOrchestrationGetAllQuery", new { });
        Assert.Contains(last, l => (string)l["Type"] == "TextTranslationExportOrchestration" && (string)l["Id"] == (string)export["Id"]);
    }

    [Theory]
    [InlineData("SetupOrchestration", "OrchestrationCreateRequest", "{\"Input\":{\"SetupTextTemplates\":true}}")]
    [InlineData("LastOrchestrationMonitorOrchestration", "OrchestrationCreateWithoutInputRequest", "{}")]
    public async Task RunsToCompletion(string area, string name, string request)
    {
        var run = await RunAsync(area, name, JObject.Parse(request));
        Assert.True((string)run["Status"] == "Completed", run.ToString());
    }

    [Fact]
    public async Task RunsAQueuedMigration()
    {
        var (status, created, _) = await host.PostAsync("/insights/Migration/MigrationCreateRequest", new { identifier = new { }, request = new { Enqueue = true, VirtualItems = true }, userId = "u1" });
        Assert.True(status == 200, created.ToString());
        JToken read = null;
        for (var i = 0; i < 50 && (string)read?["State"] is not ("Completed" or "Error"); i++)
        {
            await Task.Delay(100);
            (_, read, _) = await host.PostAsync("/insights/Migration/MigrationGetByIdQuery", new { Id = (string)created["Id"] });
        }

        Assert.Equal("Completed", (string)read["State"]);
        Assert.True((bool)read["VirtualItems"]);
    }
}
