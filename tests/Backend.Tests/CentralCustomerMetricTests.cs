/*
 * Checks customer metrics. A metric written directly reads back unchanged. The metric
 * orchestration gathers a customer's Pro monthly scan counts from the session counter, and the
 * Lucid totals of the customer's linked account, into the customer's metric. The run's progress
 * records the last completed month per system, which the next incremental run takes as its start.
 */
namespace Backend.Tests;

[Collection("host")]
public class CentralCustomerMetricTests
{
    private readonly HostFixture host;

    public CentralCustomerMetricTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task AddsACustomerMetricAndReadsItBack()
    {
        // metric-1 is not a customer made by CreateCustomerAsync, so this test covers only storing
        // and reading a metric.
        await host.CentralCommandAsync("CustomerMetric/CustomerMetricAddRequest", new { Id = "metric-1" }, new { LucidMetrics = new { FirstScanDate = "2024-01-02T00:00:00", LastScanDate = "2024-03-02T00:00:00", ScanCount = 7 } });

        var read = await host.CentralAsync("CustomerMetric/CustomerMetricGetByIdQuery", new { Id = "metric-1" });
        Assert.Equal(7, (int)read["LucidMetrics"]["ScanCount"]);
    }

    [Fact]
    public async Task TheOrchestrationCopiesProMonthlyCountsAndLucidTotalsToTheCustomer()
    {
        // The ProClinicId metric-clinic is the Id of the session counter row added below, which
        // ties those counts to this customer.
        var id = await host.CreateCustomerAsync("metric.clinic@example.com", new { ProClinicId = "metric-clinic" });
        // Links the customer to metric-account, whose Lucid totals are added next.
        await host.CentralCommandAsync("Customer/CustomerChangeLucidAccountIdRequest", new { Id = id }, new { LucidAccountId = "metric-account" }, 204);
        var (lucidStatus, _, _) = await host.PostAsync("/lucid/AccountMetric/AccountMetricAddRequest", new
        {
            identifier = new { Id = "metric-account" },
            request = new { TotalMetrics = new { ScanCount = 6, FirstScanDate = "2024-03-01T00:00:00", LastScanDate = "2024-05-01T00:00:00" } },
            userId = "u1",
        });
        Assert.Equal(200, lucidStatus);
        var (status, _, _) = await host.PostAsync("/sessioncounter/MonthlyAccountScanCount/MonthlyAccountScanCountCreateRequest", new
        {
            identifier = new { ProgramId = "pro", MonthId = "194", Id = "metric-clinic" },
            request = new { ScanCount = 3, TotalScanCount = 5, EvoxScanCount = 2, TotalEvoxScanCount = 4, BalanceScanCount = 1, TotalBalanceScanCount = 1 },
            userId = "u1",
        });
        Assert.Equal(200, status);

        var run = await host.CentralRunAsync("CustomerMetricOrchestration", "OrchestrationCreateRequest", new { Input = new { Full = true } });
        Assert.Equal("Completed", (string)run["Status"]);

        var metric = await host.CentralAsync("CustomerMetric/CustomerMetricGetByIdQuery", new { Id = id });
        // The expected 4 is the row's TotalEvoxScanCount, not its EvoxScanCount of 2, so the
        // metric takes the running total.
        Assert.Equal(4, (int)metric["ProMetrics"]["Evox"]["ScanCount"]);
        Assert.Equal(new DateTime(2024, 2, 1), (DateTime)metric["ProMetrics"]["Balance"]["FirstScanDate"]);
        // The row sent no Select counts, so Select's LastScanDate stays null.
        Assert.Null((DateTime?)metric["ProMetrics"]["Select"]["LastScanDate"]);
        // 6 is the ScanCount in the TotalMetrics of the Lucid account added above.
        Assert.Equal(6, (int)metric["LucidMetrics"]["ScanCount"]);

        // The run counts per system and keeps the months it completed, where the next incremental run starts.
        var progress = run["Progress"];
        // Asserts at least one rather than exact counts, since the full run may also update
        // customers made by other tests on the shared host.
        Assert.True((int)progress["ProUpdates"] >= 1 && (int)progress["LucidUpdates"] >= 1, progress.ToString());
        // The first day of the previous month in UTC. A run on any day of a month gives day 1 of
        // the month before, and in January it goes back to December of the previous year.
        var lastMonth = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1).AddMonths(-1);
        Assert.Equal(lastMonth, (DateTime)progress["ProMonthCompleted"]);
        Assert.Equal(lastMonth, (DateTime)progress["CompassMonthCompleted"]);
        // Full false makes an incremental run, and its Input must start at the months the first
        // run completed.
        var next = await host.CentralRunAsync("CustomerMetricOrchestration", "OrchestrationCreateRequest", new { Input = new { Full = false } });
        Assert.Equal(lastMonth, (DateTime)next["Input"]["ProMonthCheckOnOrAfter"]);
        Assert.Equal(lastMonth, (DateTime)next["Input"]["CompassMonthCheckOnOrAfter"]);
    }
}
