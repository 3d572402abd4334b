/*
 * Checks account metrics and the monthly metric stores. An update recounts an account's clients
 * and scans and clears Dirty, and a new client sets Dirty again. The month stores keep one record
 * per month and refuse both a body for another month and a second add. A full orchestration run
 * sums the account months into system months.
 */
namespace Backend.Tests;

[Collection("host")]
public class LucidMetricTests
{
    private readonly HostFixture host;

    public LucidMetricTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task AnAccountMetricCountsTheClientsAndScansAndANewClientMarksItDirty()
    {
        // ReadyAsync prepares an account, distributor and client, and one scan is made before the
        // update counts them.
        var (accountId, distributorId, clientId, _, _) = await LucidScanTests.ReadyAsync(host, "met1");
        await LucidScanTests.ScanAsync(host, accountId, distributorId, clientId);

        var metric = await host.CommandAsync("AccountMetric/AccountMetricUpdateRequest", new { Id = accountId }, new { });
        // After the update, the metric shows one client, one scan and one local scan, and it is
        // not dirty.
        Assert.Equal((1, 1, 1, false), ((int)metric["TotalMetrics"]["ClientCreateCount"], (int)metric["TotalMetrics"]["ScanCount"], (int)metric["TotalMetrics"]["LocalScanCount"], (bool)metric["Dirty"]));
        await host.ClientAsync(accountId, "met1-second@client.example.com");
        // A client added after the update marks the metric dirty, and the query for dirty ids then
        // lists the account.
        Assert.True((bool)(await host.LucidAsync("AccountMetric/AccountMetricGetByIdQuery", new { Id = accountId }))["Dirty"]);
        Assert.Contains(accountId, (await host.LucidAsync("AccountMetric/AccountMetricGetAllIdsQuery", new { Query = new { Dirty = true } })).Select(t => (string)t));
    }

    [Theory]
    [InlineData("AccountMonthMetric", "AccountId", "Id")]
    [InlineData("MonthAccountMetric", "Id", "MonthId")]
    [InlineData("SystemMonthMetric", null, "Id")]
    public async Task AMonthMetricIsKeptUnderItsMonthOnly(string area, string owner, string month)
    {
        // The key that holds the month, and the optional owner key, differ per area; system month
        // metrics have no owner key.
        var identifier = new Dictionary<string, string> { [month] = "2022-02" };
        if (owner != null) identifier[owner] = "owner-" + area;
        var request = new { Year = 2022, Month = 2, MonthMetrics = new { ScanCount = 3 }, TotalMetrics = new { ScanCount = 9 } };

        // A body for month 3 under a month-2 key is refused with 422 before the matching add, and
        // adding the same month a second time gives 409.
        await host.CommandAsync($"{area}/{area}AddRequest", identifier, new { Year = 2022, Month = 3, request.MonthMetrics, request.TotalMetrics }, 422);
        await host.CommandAsync($"{area}/{area}AddRequest", identifier, request);
        var read = await host.LucidAsync($"{area}/{area}GetByIdQuery", identifier);
        Assert.Equal(3, (int)read["MonthMetrics"]["ScanCount"]);
        await host.CommandAsync($"{area}/{area}AddRequest", identifier, request, 409);
    }

    /// <summary>A full run sums each past month's account metrics into the system's month, with a running total; an empty month keeps none.</summary>
    [Fact]
    public async Task AMonthMetricRunTotalsTheMonthsOfAllAccounts()
    {
        // Account months 5 and 7 of one account get 3 and 4 scans; a system record for month 6 is
        // added before the run.
        foreach (var (month, count) in new[] { (5, 3), (7, 4) })
            await host.CommandAsync("MonthAccountMetric/MonthAccountMetricAddRequest", new { MonthId = $"2023-0{month}", Id = "run-account" },
                new { Year = 2023, Month = month, MonthMetrics = new { ScanCount = count }, TotalMetrics = new { ScanCount = count } });
        await host.CommandAsync("SystemMonthMetric/SystemMonthMetricAddRequest", new { Id = "2023-06" }, new { Year = 2023, Month = 6, MonthMetrics = new { ScanCount = 1 }, TotalMetrics = new { ScanCount = 1 } });

        // A full run is expected to complete, and its recorded input starts at the first month of
        // that year.
        var record = await host.RunAsync("MonthMetricOrchestration", "OrchestrationCreateRequest", new { Input = new { Full = true } });
        Assert.Equal("Completed", (string)record["Status"]);
        Assert.Equal((2023, 1), ((int)record["Input"]["FirstMonth"]["Year"], (int)record["Input"]["FirstMonth"]["Month"]));

        var may = await host.LucidAsync("SystemMonthMetric/SystemMonthMetricGetByIdQuery", new { Id = "2023-05" });
        var july = await host.LucidAsync("SystemMonthMetric/SystemMonthMetricGetByIdQuery", new { Id = "2023-07" });
        Assert.Equal(3, (int)may["MonthMetrics"]["ScanCount"]);
        // July's running total is May's total plus July's 4 scans. The month-6 system record added
        // earlier is not found after the run, so a month without account data keeps no record.
        Assert.Equal((int)may["TotalMetrics"]["ScanCount"] + 4, (int)july["TotalMetrics"]["ScanCount"]);
        await host.LucidAsync("SystemMonthMetric/SystemMonthMetricGetByIdQuery", new { Id = "2023-06" }, 404);
    }
}
