/*
 * Runs the four translation import and export orchestrations through the Lucid routes. Each test
 * seeds English texts or translations and runs the orchestration with RunAsync. It then checks the
 * counts in the run's progress and reads the result back. The result is either the file the run
 * wrote, fetched through a file query, or the texts the run changed. Import files are sent as
 * base64 of an XML document inside the request body.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

[Collection("host")]
public class LucidTranslationOrchestrationTests
{
    private readonly HostFixture host;

    public LucidTranslationOrchestrationTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task AnAppTranslationExportWritesTheTranslatedAppTexts()
    {
        await host.CommandAsync("EnglishText/EnglishTextAddRequest", new { Id = "appresources.ExportGreeting" }, new { Text = "Good day", Type = "App" });
        // This Spanish translation is the text the export must write.
        await host.CommandAsync("TextTranslation/TextTranslationAddRequest", new { Language = "es", Id = "appresources.ExportGreeting" }, new { Text = "Buen día", Translate = true });

        // The language id is given in upper case, and the record must show it in lower case.
        var record = await host.RunAsync("AppTranslationExportOrchestration", "OrchestrationCreateRequest", new { Input = new { LanguageId = "ES" } });
        Assert.Equal("Completed", (string)record["Status"]);
        Assert.Equal("es", (string)record["Input"]["LanguageId"]);

        // The file query's body is read as raw text from the HTTP response rather than as JSON.
        var (_, _, response) = await host.PostAsync("/lucid/AppTranslationExportOrchestration/AppTranslationExportOrchestrationGetFileQuery", new { Id = (string)record["Id"] });
        var file = await response.Content.ReadAsStringAsync();
        Assert.Contains("ExportGreeting", file);
        Assert.Contains("Buen día", file);

        // An unknown language is refused with 404 when the run is created.
        await host.CommandAsync("AppTranslationExportOrchestration/OrchestrationCreateRequest", new { }, new { Input = new { LanguageId = "xx" } }, 404);
    }

    [Fact]
    public async Task ATextTranslationImportAddsTargetsOfKnownTextsAndSkipsTheRest()
    {
        await host.CommandAsync("EnglishText/EnglishTextAddRequest", new { Id = "appresources.ImportGreeting" }, new { Text = "Hello", Type = "App" });
        // Of the three units, only ImportGreeting names a text added here and has a translated
        // target, so the expected counts are Total 3, Added 1, Skipped 2.
        var xliff = "<?xml version=\"1.0\" encoding=\"utf-8\"?><xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\">"
            + "<file original=\"lucid\" datatype=\"plaintext\" source-language=\"en\" target-language=\"fr\"><body>"
            + "<trans-unit id=\"appresources.ImportGreeting\" translate=\"yes\"><source>Hello</source><target state=\"translated\">Bonjour</target></trans-unit>"
            + "<trans-unit id=\"appresources.NoSuchText\" translate=\"yes\"><source>Gone</source><target state=\"translated\">Parti</target></trans-unit>"
            + "<trans-unit id=\"appresources.ImportGreeting2\" translate=\"yes\"><source>Hi</source><target state=\"new\"></target></trans-unit>"
            + "</body></file></xliff>";
        var file = new { Stream = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(xliff)), FileName = "fr.xlf" };

        var record = await host.RunAsync("TextTranslationImportOrchestration", "OrchestrationCreateRequest", new { Input = new { File = file } });
        Assert.Equal("Completed", (string)record["Status"]);
        // The input gives only the file, so the language must come from the file's
        // target-language.
        Assert.Equal("fr", (string)record["Input"]["Language"]);
        Assert.Equal((3, 1, 2), ((int)record["Progress"]["Total"], (int)record["Progress"]["Added"], (int)record["Progress"]["Skipped"]));

        var translation = await host.LucidAsync("TextTranslation/TextTranslationGetByIdQuery", new { Language = "fr", Id = "appresources.ImportGreeting" });
        Assert.Equal("Bonjour", (string)translation["Text"]);
        // A target in the translated state is stored as not needing review.
        Assert.False((bool)translation["NeedsReview"]);
    }

    /// <summary>The uploaded resx is the whole set of app texts: its entries are added or changed, other app texts removed.</summary>
    [Fact]
    public async Task AnAppTranslationImportMakesTheAppTextsThoseOfTheFile()
    {
        // ImportStale is missing from the file and must be removed, while ImportKept is in the
        // file with new text and must be updated.
        await host.CommandAsync("EnglishText/EnglishTextAddRequest", new { Id = "appresources.ImportStale" }, new { Text = "Old", Type = "App" });
        await host.CommandAsync("EnglishText/EnglishTextAddRequest", new { Id = "appresources.ImportKept" }, new { Text = "Kept", Type = "App" });
        // resx entries are keyed by the bare name; the assertions below show that they are stored
        // under appresources. ids.
        var resx = "<?xml version=\"1.0\" encoding=\"utf-8\"?><root><data name=\"ImportKept\" xml:space=\"preserve\"><value>Kept anew</value></data>"
            + "<data name=\"ImportNew\" xml:space=\"preserve\"><value>New</value></data></root>";
        var file = new { Stream = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(resx)), FileName = "AppResources.resx" };

        var record = await host.RunAsync("AppTranslationImportOrchestration", "OrchestrationCreateRequest", new { Input = new { File = file } });
        Assert.Equal("Completed", (string)record["Status"]);
        // Added 1 is ImportNew and Updated 1 is ImportKept; Removed is only a lower bound because
        // app texts from other tests are also missing from the file.
        Assert.Equal((1, 1), ((int)record["Progress"]["Added"], (int)record["Progress"]["Updated"]));
        Assert.True((int)record["Progress"]["Removed"] >= 1);
        Assert.Equal("Kept anew", (string)(await host.LucidAsync("EnglishText/EnglishTextGetByIdQuery", new { Id = "appresources.ImportKept" }))["Text"]);
        Assert.Equal("New", (string)(await host.LucidAsync("EnglishText/EnglishTextGetByIdQuery", new { Id = "appresources.ImportNew" }))["Text"]);
        // The stale text is gone, so reading it gives 404.
        await host.LucidAsync("EnglishText/EnglishTextGetByIdQuery", new { Id = "appresources.ImportStale" }, 404);
    }

    [Fact]
    public async Task ATextTranslationExportWritesTheTextsOfTheAskedTypesWithTheirTranslations()
    {
        await host.CommandAsync("EnglishText/EnglishTextAddRequest", new { Id = "services.9001.name" }, new { Text = "Sauna X", Type = "ServiceName" });
        await host.CommandAsync("TextTranslation/TextTranslationAddRequest", new { Language = "fr", Id = "services.9001.name" }, new { Text = "Sauna française", Translate = true });

        // Only texts of the ServiceName type are exported, with their French translations.
        var record = await host.RunAsync("TextTranslationExportOrchestration", "OrchestrationCreateRequest", new { Input = new { Language = "fr", Types = new[] { "ServiceName" } } });
        Assert.Equal("Completed", (string)record["Status"]);
        // At least one, because other service names may already exist.
        Assert.True((int)record["Progress"]["Total"] >= 1);

        var (_, _, response) = await host.PostAsync("/lucid/TextTranslationExportOrchestration/TextTranslationExportOrchestrationGetLocalizationFileQuery", new { Id = (string)record["Id"] });
        var xliff = System.Xml.Linq.XDocument.Parse(await response.Content.ReadAsStringAsync());
        // The trans-unit is matched by local name, ignoring the XLIFF namespace.
        var unit = xliff.Descendants().Single(e => e.Name.LocalName == "trans-unit" && (string)e.Attribute("id") == "services.9001.name");
        // Its child elements, in order, must be the English source followed by the French target.
        Assert.Equal(new[] { "Sauna X", "Sauna française" }, unit.Elements().Select(e => e.Value));
        // The file element names the exported language as its target-language.
        Assert.Equal("fr", (string)xliff.Descendants().First(e => e.Name.LocalName == "file").Attribute("target-language"));
    }
}
