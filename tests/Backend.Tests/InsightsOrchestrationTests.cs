/*
 * Starts Insights orchestrations and a queued migration through the host, then waits for the
 * host's runner to finish them. One test chains a text sync, a translation export and the
 * last-orchestrations list. Another reads the monitor's record straight from InsightsStore. The
 * third polls the migration's State.
 */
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

    [Fact]
    public async Task SyncsEnglishTextsAndExportsThemForTranslation()
    {
        // Format "N" gives 32 hex digits with no hyphens, keeping the template Id a single segment
        // of the dotted text keys.
        var id = "tpl" + Guid.NewGuid().ToString("N");
        await host.PostAsync("/insights/EmailTemplate/EmailTemplateAddRequest", new { identifier = new { Id = id }, request = new { Subject = "Welcome aboard", Body = "<p>Hi</p>" }, userId = "u1" });
        // A full scan is expected to copy the template's subject into an English text keyed
        // emailtemplates.{id}.subject.
        var sync = await InsightsWorld.RunAsync(host, "EnglishTextSyncOrchestration", new { Input = new { FullScan = true } });
        Assert.Equal("Completed", (string)sync["Status"]);
        var (_, text, _) = await host.PostAsync("/insights/EnglishText/EnglishTextGetByIdQuery", new { Id = $"emailtemplates.{id}.subject" });
        Assert.Equal("Welcome aboard", (string)text["Text"]);

        var export = await InsightsWorld.RunAsync(host, "TextTranslationExportOrchestration", new { Input = new { Language = "es", Types = new[] { "EmailTemplateSubject" } } });
        Assert.Equal("Completed", (string)export["Status"]);
        // The file is read from the raw response, the third tuple element, because its content is
        // XLIFF text rather than JSON.
        var (_, _, file) = await host.PostAsync("/insights/TextTranslationExportOrchestration/TextTranslationExportOrchestrationGetLocalizationFileQuery", new { Id = (string)export["Id"] });
        Assert.Contains($"<trans-unit id=\"emailtemplates.{id}.subject\">", await file.Content.ReadAsStringAsync());

        var (_, last, _) = await host.PostAsync("/insights/LastOrchestration/LastOrchestrationGetAllQuery", new { });
        // The export must be listed among the last orchestrations, matched by both type and Id.
        Assert.Contains(last, l => (string)l["Type"] == "TextTranslationExportOrchestration" && (string)l["Id"] == (string)export["Id"]);
    }

    [Fact]
    public async Task MonitorsTheLastOrchestrations()
    {
        // The monitor has no reader of its own: its record is read from the store.
        var (status, created, _) = await host.PostAsync("/insights/LastOrchestrationMonitorOrchestration/OrchestrationCreateWithoutInputRequest", new { request = new { }, userId = "u1" });
        Assert.True(status == 200, created.ToString());
        var store = host.App.Services.GetRequiredService<InsightsStore>();
        // The ?. chain covers polls made before the record exists. The loop gives up after 100
        // tries of 100 ms.
        for (var i = 0; i < 100 && store.Get($"LastOrchestrationMonitorOrchestrations/{created["Id"]}")?.Content.Value<string>("Status") is not ("Completed" or "Failed"); i++)
            await Task.Delay(100);
        // There is no null check here, so a record that never appeared makes this line throw and
        // fail the test.
        Assert.Equal("Completed", store.Get($"LastOrchestrationMonitorOrchestrations/{created["Id"]}").Content.Value<string>("Status"));
    }

    [Fact]
    public async Task RunsAQueuedMigration()
    {
        // Enqueue true hands the migration to the queue, so its State is polled rather than read
        // once.
        var (status, created, _) = await host.PostAsync("/insights/Migration/MigrationCreateRequest", new { identifier = new { }, request = new { Enqueue = true, VirtualItems = true }, userId = "u1" });
        Assert.True(status == 200, created.ToString());
        JToken read = null;
        // Up to 50 polls of 100 ms. "Error" also ends the wait, and the assertion then reports the
        // wrong State.
        for (var i = 0; i < 50 && (string)read?["State"] is not ("Completed" or "Error"); i++)
        {
            await Task.Delay(100);
            (_, read, _) = await host.PostAsync("/insights/Migration/MigrationGetByIdQuery", new { Id = (string)created["Id"] });
        }

        Assert.Equal("Completed", (string)read["State"]);
        Assert.True((bool)read["VirtualItems"]);
    }
}
