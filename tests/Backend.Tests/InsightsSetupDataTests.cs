/*
 * Exercises jobs that depend on the program's shipped Insights data, which the setup run seeds.
 * Tests then add special-collection items to an account, sync distributor stock, generate a
 * methylation report from a voice scan, send sign-up mails and migrate a legacy library.
 * SetupAsync runs the full setup with every flag on, and most tests call it first. PollAsync waits
 * on queued work by reading a state field chosen by each test.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>The jobs that need what the program ships for Insights: its settings, its Backend/Data files and the setup run.</summary>
[Collection("host")]
public class InsightsSetupDataTests
{
    private readonly HostFixture host;

    public InsightsSetupDataTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// Every flag is on, so each call repeats the whole setup. Callers check the Status of the run
    /// returned by InsightsWorld.RunAsync.
    /// </summary>
    private Task<JToken> SetupAsync() => InsightsWorld.RunAsync(host, "SetupOrchestration", new
    {
        Input = new { SetupPrograms = true, SetupSoftwareProducts = true, SetupEmailTemplates = true, SetupDistributors = true, SetupQuestionOptionGroups = true, SetupQuestionnaires = true, RefreshVirtualItems = true },
    });

    private Task<(int Status, JToken Body, HttpResponseMessage Response)> Command(string route, object identifier, object request) =>
        host.PostAsync("/insights/" + route, new { identifier, request, userId = "u1" });

    /// <summary>
    /// The state function is first called with null, so it must tolerate null. Reads repeat every
    /// 100 ms, up to 50 times, until it yields "Completed" or "Error". The last read is returned
    /// even if the work is still running.
    /// </summary>
    private async Task<JToken> PollAsync(string route, object query, Func<JToken, string> state)
    {
        JToken read = null;
        for (var i = 0; i < 50 && state(read) is not ("Completed" or "Error"); i++)
        {
            await Task.Delay(100);
            (_, read, _) = await host.PostAsync("/insights/" + route, query);
        }

        return read;
    }

    /// <summary>
    /// Each row pairs an account area with the collection Id its item is generated in. The request
    /// sets both FoodId and ServiceId so that one body fits either area.
    /// </summary>
    [Theory]
    [InlineData("AccountFood", "5")]
    [InlineData("AccountService", "2")]
    public async Task AddsAnItemOfTheSpecialCollectionToTheAccount(string area, string collection)
    {
        Assert.Equal("Completed", (string)(await SetupAsync())["Status"]);
        var id = await InsightsWorld.NewAccountAsync(host, "free");
        // The draft from the generate request is posted whole as the create request, carrying its
        // ZLUN and CollectionId.
        var (_, draft, _) = await Command("VirtualItem/VirtualItemGenerateZLUNRequest", new { }, new { Name = "Item " + Guid.NewGuid(), CollectionId = collection });
        var (_, item, _) = await Command("VirtualItem/VirtualItemCreateRequest", new { }, draft);
        var (status, body, _) = await Command($"{area}/{area}CreateRequest", new { AccountId = id, Id = (string)item["Id"] }, new { FoodId = (string)item["Id"], ServiceId = (string)item["Id"] });
        Assert.True(status == 200, body?.ToString());
        var (_, all, _) = await host.PostAsync($"/insights/{area}/{area}GetAllQuery", new { AccountId = id });
        // The fresh account must hold just this one item in the area.
        Assert.Equal((string)item["Id"], (string)Assert.Single(all)["Id"]);
    }

    [Fact]
    public async Task SyncsTheJalrezaStockOntoTheSeededProducts()
    {
        await SetupAsync();
        // The sync takes no input. Its progress must list exactly one change, for distributor "1".
        var run = await InsightsWorld.RunAsync(host, "DistributorProductSyncOrchestration", null);
        Assert.Equal("Completed", (string)run["Status"]);
        Assert.Equal("1", (string)Assert.Single(run["Progress"]["Changes"])["DistributorId"]);
        var (_, products, _) = await host.PostAsync("/insights/DistributorProduct/DistributorProductGetAllQuery", new { DistributorId = "1" });
        // Among that distributor's products, the one with this name must have its first purchase
        // option in stock.
        Assert.True((bool)Assert.Single(products, p => (string)p["Name"] == "Methyl B12")["PurchaseOptions"][0]["InStock"]);
    }

    [Fact]
    public async Task GeneratesAMethylationRunsResultsAndReport()
    {
        await SetupAsync();
        var accountId = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        var scanId = new { AccountId = accountId, ClientId = "1" };
        var (_, scan, _) = await Command("SparkScan/SparkScanCreateRequest", scanId, new { });
        // One second of a 440 Hz sine sampled 8000 times per second as 16-bit values of amplitude
        // 8000: 8000 samples give 16000 bytes.
        var samples = Enumerable.Range(0, 8000).SelectMany(i => BitConverter.GetBytes((short)(8000 * Math.Sin(2 * Math.PI * 440 * i / 8000)))).ToArray();
        // A 44-byte PCM WAV header. The RIFF size is 36 plus the data length (16036 here). It is
        // followed by a 16-byte fmt chunk for mono audio at 8000 Hz, 16000 bytes per second,
        // 2-byte blocks and 16 bits, then the data chunk size.
        var header = new[] { "RIFF"u8.ToArray(), BitConverter.GetBytes(36 + samples.Length), "WAVEfmt "u8.ToArray(), BitConverter.GetBytes(16), BitConverter.GetBytes((short)1), BitConverter.GetBytes((short)1),
            BitConverter.GetBytes(8000), BitConverter.GetBytes(16000), BitConverter.GetBytes((short)2), BitConverter.GetBytes((short)16), "data"u8.ToArray(), BitConverter.GetBytes(samples.Length) }.SelectMany(b => b);
        // Reads Id and ETag from the token given, so each call uses the ETag of the latest scan
        // response.
        object Id(JToken s) => new { AccountId = accountId, ClientId = "1", Id = (string)s["Id"], ETag = (string)s["ETag"] };
        await Command("SparkScan/SparkScanUploadVoiceRequest", Id(scan), new { File = new { Stream = Convert.ToBase64String(header.Concat(samples).ToArray()), FileName = "voice.wav" }, Enqueue = true });
        // Voice processing is enqueued, so Voice.ProcessInfo.State is awaited before the voice is
        // marked verified.
        scan = await PollAsync("SparkScan/SparkScanGetByIdQuery", new { AccountId = accountId, ClientId = "1", Id = (string)scan["Id"] }, s => (string)s?["Voice"]?["ProcessInfo"]?["State"]);
        (_, scan, _) = await Command("SparkScan/SparkScanVoiceVerifiedRequest", Id(scan), new { });
        // Six click timestamps, one second apart, all in UTC.
        var clicks = Enumerable.Range(1, 6).Select(s => new DateTime(2026, 1, 1, 0, 0, s, DateTimeKind.Utc));
        (_, scan, _) = await Command("SparkScan/SparkScanChangeClickTimestampsRequest", Id(scan), new { ClickTimestamps = clicks });

        var (_, run, _) = await Command("MethylationProgramRun/MethylationProgramRunCreateRequest", new { AccountId = accountId }, new { ClientId = "1", Remote = false });
        (_, run, _) = await Command("MethylationProgramRun/MethylationProgramRunChangeSparkScanIdRequest", new { AccountId = accountId, Id = (string)run["Id"], ETag = (string)run["ETag"] }, new { SparkScanId = (string)scan["Id"] });
        // Uses the ETag returned by the spark-scan change, not the one from creation.
        await Command("MethylationProgramRun/MethylationProgramRunGenerateResultsRequest", new { AccountId = accountId, Id = (string)run["Id"], ETag = (string)run["ETag"] }, new { Enqueue = true });
        var query = new { AccountId = accountId, Id = (string)run["Id"] };
        // Waits on ResultsRun.State; if it ends anywhere but Completed, the assertion prints
        // ResultsRun.
        run = await PollAsync("MethylationProgramRun/MethylationProgramRunGetByIdQuery", query, r => (string)r?["ResultsRun"]?["State"]);
        Assert.True((string)run["ResultsRun"]["State"] == "Completed", run["ResultsRun"].ToString());
        var (status, report, _) = await host.PostAsync("/insights/MethylationProgramRun/MethylationProgramRunGetReportQuery", query);
        Assert.Equal(200, status);
        // The report is expected to name the distributor seeded by setup.
        Assert.Equal("Jalreza", (string)report["Distributor"]["Name"]);
    }

    [Fact]
    public async Task SendsTheSignUpMailsOfARegistration()
    {
        await SetupAsync();
        var (_, registration, _) = await Command("Registration/RegistrationCreateRequest", new { }, new { AddonIds = new[] { "free" }, TimeZoneId = "Europe/Paris" });
        // A local function, so each call reads the registration's current Id and ETag.
        object Id() => new { Id = (string)registration["Id"], ETag = (string)registration["ETag"] };
        (_, registration, _) = await Command("Registration/RegistrationChangeAccountInfoRequest", Id(), new
        {
            Password = "S3cret!pass99",
            PersonInfo = new { Name = new { FirstName = "Di", LastName = "Eve" }, Gender = "Female", DateOfBirth = new { Year = 1985, Month = 2, Day = 3 } },
            ContactInfo = new { Email = $"di{Guid.NewGuid():N}@example.com", Phone = "+12025550199" },
        });
        (_, registration, _) = await Command("Registration/RegistrationAgreeToAgreementRequest", Id(), new { PandaDocDocumentId = "doc1", IPAddress = "127.0.0.1" });
        await Command("Registration/RegistrationProcessRequest", Id(), new { Enqueue = true });
        // Waits on ProcessInfo.Status, then lists the mails of the account that processing made.
        var read = await PollAsync("Registration/RegistrationGetByIdQuery", new { Id = (string)registration["Id"] }, r => (string)r?["ProcessInfo"]?["Status"]);
        var (_, emails, _) = await host.PostAsync("/insights/AccountEmail/AccountEmailGetAllQuery", new { AccountId = (string)read["ProcessInfo"]["AccountId"] });
        // Template Ids are sorted before comparing, so the two expected mails match in either
        // order.
        Assert.Equal(new[] { "accounttermsandconditions", "personalinsightsregistration" }, emails.Select(e => (string)e["EmailTemplate"]["Id"]).Order());
    }

    [Fact]
    public async Task MigratesALegacyLibraryIntoVirtualItems()
    {
        // Runs without setup or Enqueue and names the library "herbs" to migrate.
        var (_, migration, _) = await Command("Migration/MigrationCreateRequest", new { }, new { VirtualItems = true, VirtualItemLibraryIds = new[] { "herbs" } });
        var read = await PollAsync("Migration/MigrationGetByIdQuery", new { Id = (string)migration["Id"] }, m => (string)m?["State"]);
        Assert.True((string)read["State"] == "Completed", read.ToString());
        // HasLegacyId filters to items carrying a legacy Id, one of which must be "herb1".
        var (_, items, _) = await host.PostAsync("/insights/VirtualItem/VirtualItemGetAllQuery", new { HasLegacyId = true });
        Assert.Contains(items, i => (string)i["LegacyId"] == "herb1");
    }

    [Fact]
    public async Task SetupSeedsADistributorAQuestionOptionGroupAndAQuestionnaire()
    {
        await SetupAsync();
        Assert.Equal("Jalreza", (string)(await host.PostAsync("/insights/Distributor/DistributorGetByIdQuery", new { Id = "1" })).Body["Name"]);
        // Group "yesno" must list exactly these two option Ids, in this order.
        Assert.Equal(new[] { "00000000000000000000000000000001", "00000000000000000000000000000002" }, (await host.PostAsync("/insights/QuestionOptionGroup/QuestionOptionGroupGetByIdQuery", new { Id = "yesno" })).Body["QuestionOptionIds"].Values<string>());
        Assert.Equal("Contraindications", (string)(await host.PostAsync("/insights/Questionnaire/QuestionnaireGetByIdQuery", new { Id = "contraindication" })).Body["Name"]);
    }
}
