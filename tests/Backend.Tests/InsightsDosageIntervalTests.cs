/*
 * Checks that a dosage interval created with two times per day can be found by name, and that zero
 * times per day is refused.
 */
namespace Backend.Tests;

[Collection("host")]
public class InsightsDosageIntervalTests
{
    private readonly HostFixture host;

    public InsightsDosageIntervalTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task CreatesADosageIntervalAndFindsItByName()
    {
        var (status, _, _) = await host.PostAsync("/insights/DosageInterval/DosageIntervalCreateRequest", new { request = new { Name = "Twice daily", TimesPerDay = 2 }, userId = "u1" });
        Assert.Equal(200, status);
        var (_, found, _) = await host.PostAsync("/insights/DosageInterval/DosageIntervalGetAllQuery", new { Name = "Twice daily" });
        // TimesPerDay is read as a double and compared with 2.0.
        Assert.Equal(2.0, (double)Assert.Single(found)["TimesPerDay"]);
    }

    [Fact]
    public async Task AZeroTimesPerDayIsRefused()
    {
        // Zero is refused with 400 before anything is stored.
        var (status, _, _) = await host.PostAsync("/insights/DosageInterval/DosageIntervalCreateRequest", new { request = new { Name = "Never", TimesPerDay = 0 }, userId = "u1" });
        Assert.Equal(400, status);
    }
}
