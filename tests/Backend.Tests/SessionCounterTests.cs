/*
 * Runs scan counts through the shared host and checks the monthly counts they write for the pro
 * and compass programs. Most tests await one shared non-full first run, started by whichever test
 * asks first, and then read what it stored. Others start more runs and compare aggregate versions
 * or recounted totals against the state that first run left. Helpers post to the session counter
 * routes, assert the status and poll a run until it ends. The month id of the last completed month
 * is worked out from today, so the expected counts reaching the present follow the clock.
 */
using Bratalor.SessionCounter.Domain.Common;
using ClosedXML.Excel;
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>
/// Scan count runs over the Pro and Compass data files (Backend/Data/pro.json, compass.json), and the counts they write.
/// Month ids count from January 2008: January 2024 is 193.
/// </summary>
[Collection("host")]
public class SessionCounterTests
{
    /// <summary>
    /// Guards the creation of the shared first run.
    /// </summary>
    private static readonly object Sync = new();
    /// <summary>
    /// It is static because each test gets a new instance of the class, yet all of them must await
    /// the same run.
    /// </summary>
    private static Task<JToken> firstRun;
    private readonly HostFixture host;

    public SessionCounterTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// The month before today as a month id: counting from 193, the month after it is 194, and so
    /// on.
    /// </summary>
    private static string LastCompletedMonthId => DateTime.Today.AddMonths(-1).GetMonthNumberSince2008().ToString();

    /// <summary>
    /// Asserts the status, 200 unless given, and returns the reply body so that tests can chain on
    /// it.
    /// </summary>
    private async Task<JToken> PostAsync(string route, object body, int status = 200)
    {
        var (actual, result, _) = await host.PostAsync("/sessioncounter/" + route, body);
        Assert.Equal(status, actual);
        return result;
    }

    /// <summary>
    /// Creates a run and polls it up to 600 times about 100 ms apart. It returns on Completed,
    /// Faulted or Cancelled, so callers still check the state, and it throws if the run never ends.
    /// </summary>
    private async Task<JToken> RunAsync(object request)
    {
        var id = (string)(await PostAsync("ScanCountRun/ScanCountRunCreateRequest", new { identifier = new { }, request, userId = "u1" }))["Id"];
        for (var wait = 0; wait < 600; wait++)
        {
            var run = await PostAsync("ScanCountRun/ScanCountRunGetByIdQuery", new { Id = id });
            if ((string)run["State"] is "Completed" or "Faulted" or "Cancelled")
                return run;
            await Task.Delay(100);
        }

        throw new TimeoutException($"Run {id} did not finish.");
    }

    private Task<JToken> FirstRunAsync()
    {
        // ??= under the lock means only the first caller starts the run; later callers get the
        // same task, finished or not.
        lock (Sync)
            return firstRun ??= RunAsync(new { Full = false });
    }

    private Task<JToken> CountAsync(string program, string month) =>
        PostAsync("MonthlyScanCount/MonthlyScanCountGetByIdQuery", new { ProgramId = program, Id = month });

    [Fact]
    public async Task ARunCountsTheSessionsAndClientsOfTheDataFiles()
    {
        Assert.Equal("Completed", (string)(await FirstRunAsync())["State"]);
        var january = await CountAsync("pro", "193");
        // In month 193 pro counts 3 scans from 2 clients, 3 of them of one kind and 1 of another.
        Assert.Equal((3, 2, 3, 1), ((int)january["ScanCount"], (int)january["ClientCount"], (int)january["EvoxScanCount"], (int)january["EliteScanCount"]));
        var february = await CountAsync("pro", "194");
        // The total of 7 is 193's 3 plus 194's 4, so TotalScanCount is a running sum across
        // months.
        Assert.Equal((4, 2, 7, 1, 1), ((int)february["ScanCount"], (int)february["ClientCount"], (int)february["TotalScanCount"], (int)february["EvoxScanCount"], (int)february["BalanceScanCount"]));
        Assert.Equal(2, (int)(await CountAsync("compass", "193"))["ScanCount"]);
        // The compass running total has reached 3 by the last completed month.
        Assert.Equal(3, (int)(await CountAsync("compass", LastCompletedMonthId))["TotalScanCount"]);
    }

    [Fact]
    public async Task APartialRunResumesAndAFullRunRecountsTheAccountsWithoutProductTotals()
    {
        await FirstRunAsync();
        // The aggregate version rises each time an account's counts are written, so an unchanged
        // version means nothing was recounted.
        async Task<int> VersionAsync(string clinic) => (int)(await PostAsync("AccountMonthlyScanCount/AccountMonthlyScanCountGetLatestQuery", new { ProgramId = "pro", AccountId = clinic }))["AggregateInfo"]["Version"];
        var (c1, c2) = (await VersionAsync("c1"), await VersionAsync("c2"));

        var partial = await RunAsync(new { Full = false });
        // After the first run a non-full run finds nothing left to do, so it logs no completed pro
        // count and leaves both versions as they were.
        Assert.DoesNotContain(partial["LogEntries"], e => ((string)e["Description"]).StartsWith("Completed Pro Monthly Scan Count -"));
        Assert.Equal((c1, c2), (await VersionAsync("c1"), await VersionAsync("c2")));

        // c2's sessions are of a product of no generic name, so its product totals are zero: a full run counts it again.
        Assert.Equal("Completed", (string)(await RunAsync(new { Full = true }))["State"]);
        // The full run rewrites only c2, whose version goes up by one, while c1 keeps its version.
        Assert.Equal((c1, c2 + 1), (await VersionAsync("c1"), await VersionAsync("c2")));
        Assert.Equal(2, (int)(await PostAsync("AccountMonthlyScanCount/AccountMonthlyScanCountGetByIdQuery", new { ProgramId = "pro", AccountId = "c2", Id = "194" }))["ScanCount"]);
    }

    [Fact]
    public async Task ACancelledRunIsNotRun()
    {
        await FirstRunAsync();
        // With Enqueue false the run is created but not queued.
        var id = (string)(await PostAsync("ScanCountRun/ScanCountRunCreateRequest", new { identifier = new { }, request = new { Enqueue = false }, userId = "u1" }))["Id"];
        // While that run is pending, creating another is refused as unprocessable.
        await PostAsync("ScanCountRun/ScanCountRunCreateRequest", new { identifier = new { }, request = new { }, userId = "u1" }, 422);

        Assert.Equal("Cancelled", (string)(await PostAsync("ScanCountRun/RunCancelRequest", new { identifier = new { Id = id }, request = new { }, userId = "u1" }))["State"]);
        // Running a cancelled run is accepted with no content but does nothing: its state stays
        // Cancelled and it gets no log entries.
        await PostAsync("ScanCountRun/RunRunRequest", new { identifier = new { Id = id }, request = new { }, userId = "u1" }, 204);
        var run = await PostAsync("ScanCountRun/ScanCountRunGetByIdQuery", new { Id = id });
        Assert.Equal("Cancelled", (string)run["State"]);
        // The null-conditional and the false default cover a reply with no LogEntries at all.
        Assert.False(run["LogEntries"]?.HasValues ?? false);
    }

    [Fact]
    public async Task ReadsRunsByIdLastAndAll()
    {
        var first = (string)(await FirstRunAsync())["Id"];
        Assert.Equal("Completed", (string)(await PostAsync("ScanCountRun/ScanCountRunGetByIdQuery", new { Id = first }))["State"]);
        var all = await PostAsync("ScanCountRun/ScanCountRunGetAllQuery", new { });
        Assert.Contains(all, r => (string)r["Id"] == first);
        // The last item of the full listing is the run that the last-run query returns.
        Assert.Equal((string)all.Last["Id"], (string)(await PostAsync("ScanCountRun/ScanCountRunGetLastQuery", new { }))["Id"]);
        await PostAsync("ScanCountRun/ScanCountRunGetByIdQuery", new { Id = "999" }, 404);
    }

    [Fact]
    public async Task ReadsMonthlyCountsLatestFirstWithDateFiltersAndPages()
    {
        await FirstRunAsync();
        Assert.Equal(LastCompletedMonthId, (string)(await PostAsync("MonthlyScanCount/MonthlyScanCountGetLatestQuery", new { ProgramId = "pro" }))["Id"]);
        // Both ends of the date range are included and months come newest first, so three months
        // come back, starting at 195.
        var quarter = await PostAsync("MonthlyScanCount/MonthlyScanCountGetAllWithDateFiltersQuery", new { ProgramId = "pro", StartMonthStartDate = "2024-01-01", EndMonthStartDate = "2024-03-01" });
        Assert.Equal(new[] { "195", "194", "193" }, quarter.Select(m => (string)m["Id"]));
        var fromMarch = await PostAsync("MonthlyScanCount/MonthlyScanCountGetAllWithDateFiltersQuery", new { ProgramId = "pro", StartMonthStartDate = "2024-03-01" });
        // Without an end date, the listing runs from the latest month, the last completed one,
        // down to the start.
        Assert.Equal(new[] { LastCompletedMonthId, "195" }, new[] { fromMarch.First, fromMarch.Last }.Select(m => (string)m["Id"]));
        var (_, page, response) = await host.PostAsync("/sessioncounter/MonthlyScanCount/MonthlyScanCountGetAllQuery", new { ProgramId = "compass", PageParameters = new { MaxItemCount = 2 } });
        Assert.Equal(2, page.Count());
        // A page size of 2 returns two items, and the header holds the token for the next page.
        Assert.Equal("2", response.Headers.GetValues("continuation-token").Single());
        await PostAsync("MonthlyScanCount/MonthlyScanCountGetByIdQuery", new { ProgramId = "pro", Id = "9999" }, 404);
    }

    [Fact]
    public async Task ReadsTheCountsOfAnAccountAndOfTheAccountsOfAMonth()
    {
        await FirstRunAsync();
        var all = await PostAsync("AccountMonthlyScanCount/AccountMonthlyScanCountGetAllQuery", new { ProgramId = "compass", AccountId = "a2", Paged = false });
        // Compass account a2 has one record for each month up to the last completed one, so their
        // number equals that month's id.
        Assert.Equal(int.Parse(LastCompletedMonthId), all.Count());
        Assert.Equal(1, (int)all.Single(m => (string)m["Id"] == "195")["ScanCount"]);
        var quarter = await PostAsync("AccountMonthlyScanCount/AccountMonthlyScanCountGetAllWithDateFiltersQuery", new { ProgramId = "pro", AccountId = "c1", StartMonthStartDate = "2024-01-01", EndMonthStartDate = "2024-02-01" });
        // Newest first: c1 has 2 scans in 194 and 3 in 193, so pro's 3 in 193 are all c1's.
        Assert.Equal(new[] { 2, 3 }, quarter.Select(m => (int)m["ScanCount"]));
        var month = await PostAsync("MonthlyAccountScanCount/MonthlyAccountScanCountGetAllQuery", new { ProgramId = "pro", MonthId = "194" });
        // Sorted by account so that the order of the reply does not matter. The two counts of 2
        // add up to pro's 4 for 194.
        Assert.Equal(new[] { ("c1", 2), ("c2", 2) }, month.Select(m => ((string)m["Id"], (int)m["ScanCount"])).OrderBy(m => m.Item1));
    }

    [Fact]
    public async Task AFullRunRecountsAnAccountsRunningTotalsFromZero()
    {
        await FirstRunAsync();
        Assert.Equal("Completed", (string)(await RunAsync(new { Full = true }))["State"]);
        var february = await PostAsync("AccountMonthlyScanCount/AccountMonthlyScanCountGetByIdQuery", new { ProgramId = "pro", AccountId = "c2", Id = "194" });
        // c2 has no scans in 193, so after recounting from zero its running totals at 194 are just
        // that month's 2 scans from 1 client.
        Assert.Equal((2, 1), ((int)february["TotalScanCount"], (int)february["TotalClientCount"]));
    }

    [Theory]
    [InlineData("MonthlyScanCount/MonthlyScanCountGetExcelFileQuery", null, 1)]
    [InlineData("AccountMonthlyScanCount/AccountMonthlyScanCountGetExcelFileQuery", "c1", 2)]
    public async Task TheExcelFileHoldsTheCounts(string route, string account, int headerRow)
    {
        await FirstRunAsync();
        var (status, _, response) = await host.PostAsync("/sessioncounter/" + route, new { ProgramId = "pro", AccountId = account });
        Assert.Equal(200, status);
        using var workbook = new XLWorkbook(new MemoryStream(await response.Content.ReadAsByteArrayAsync()));
        var sheet = workbook.Worksheets.First();
        Assert.Equal("Scans", sheet.Cell(headerRow, 2).GetString());
        // The month is found as the row whose first cell is a date equal to the first day of month
        // 194.
        var february = sheet.RowsUsed().Single(r => r.Cell(1).DataType == XLDataType.DateTime && r.Cell(1).GetDateTime() == new DateTime(2024, 2, 1));
        // That month has 4 scans for the whole program and 2 for c1.
        Assert.Equal(account == null ? 4 : 2, february.Cell(2).GetValue<int>());
    }
}
