using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>What the host's runner does for an orchestration: the right ids, the progress of the whole run, the newest run first.</summary>
[Collection("host")]
public class OrchestrationRunTests
{
    private readonly HostFixture host;

    public OrchestrationRunTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>The calendar sync's batches are the ids of the account calendars: a calendar made dirty by a booking reads back clean.</summary>
    [Fact]
    public async Task TheCalendarSyncWritesTheIcsFileOfADirtyCalendar()
    {
        var id = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        var (_, setting, _) = await host.PostAsync("/insights/AccountAppointmentSetting/AccountAppointmentSettingAddRequest", new { identifier = new { Id = id }, request = new { }, userId = "u1" });
        await host.PostAsync("/insights/AccountAppointmentSetting/AccountAppointmentSettingCreateAppointmentTypeRequest",
            new { identifier = new { Id = id, ETag = (string)setting["ETag"] }, request = new { Name = "Consult", Price = 50, Duration = "01:00:00", OwnerQualified = true }, userId = "u1" });
        var (_, client, _) = await host.PostAsync("/insights/Client/ClientCreateRequest", new { identifier = new { AccountId = id }, request = new { PersonInfo = new { Name = new { FirstName = "Cal", LastName = "Sync" }, Gender = "Male", DateOfBirth = new { Year = 1990, Month = 3, Day = 4 } }, ContactInfo = new { Email = "calsync@example.com" } }, userId = "u1" });
        await host.PostAsync("/insights/Appointment/AppointmentCreateRequest", new { identifier = new { AccountId = id }, request = new { ClientId = (string)client["Id"], TypeId = "1", StartDate = DateTime.UtcNow.Date.AddDays(3).AddHours(15) }, userId = "u1" });
        var (_, dirty, _) = await host.PostAsync("/insights/AccountCalendar/AccountCalendarGetByIdQuery", new { Id = id });
        Assert.True((bool)dirty["IcsFile"]["Dirty"], dirty.ToString());

        var run = await InsightsWorld.RunAsync(host, "AccountCalendarSyncOrchestration", null);
        var (_, calendar, _) = await host.PostAsync("/insights/AccountCalendar/AccountCalendarGetByIdQuery", new { Id = id });
        Assert.False((bool)calendar["IcsFile"]["Dirty"], calendar.ToString());
        Assert.True((int)run["Progress"]["ICSFilesUpdated"] >= 1, run.ToString());
    }

    /// <summary>A full cache run's progress holds its counts and where it checked all up to, so the next incremental run starts there.</summary>
    [Fact]
    public async Task AnIncrementalCacheRunStartsWhereTheLastRunEnded()
    {
        await host.CreateCustomerAsync($"cache{Guid.NewGuid():N}@example.com");
        await Task.Delay(1100);
        var full = await host.CentralRunAsync("CacheOrchestration", "OrchestrationCreateRequest", new { Input = new { Full = true } });
        var progress = full["Progress"]["CustomerWithMetadata"];
        Assert.True((int)progress["CompletedCount"] + (int)progress["SkippedCount"] >= 1, full.ToString());
        Assert.NotNull((DateTime?)progress["CheckedAllOnOrBefore"]);

        var incremental = await host.CentralRunAsync("CacheOrchestration", "OrchestrationCreateRequest", new { Input = new { Full = false } });
        Assert.True((DateTime)incremental["Input"]["CustomerWithMetadata"]["CheckOnOrAfter"] > new DateTime(2021, 1, 1), incremental.ToString());
    }

    /// <summary>The scan count runs once per system and its progress counts the clinics of each.</summary>
    [Fact]
    public async Task AScanCountRunCountsTheClinicsOfEachSystem()
    {
        var run = await host.CentralRunAsync("ScanCountOrchestration", "OrchestrationCreateRequest", new { Input = new { } });
        Assert.Equal("Completed", (string)run["Status"]);
        Assert.True((int)run["Progress"]["Compass"]["CompletedClinics"] >= 1 && (int)run["Progress"]["Pro"]["CompletedClinics"] >= 1, run.ToString());
    }

    /// <summary>Runs are listed newest first, so the last successful run is the latest one.</summary>
    [Fact]
    public async Task TheLastSuccessfulRunIsTheLatest()
    {
        var ids = new List<string>();
        for (var i = 0; i < 3; i++)
            ids.Add((string)(await InsightsWorld.RunAsync(host, "Auth0EmailSyncOrchestration", null))["Id"]);

        var (_, all, _) = await host.PostAsync("/insights/Auth0EmailSyncOrchestration/OrchestrationSequentialGetAllQuery", new { });
        Assert.Equal(ids.AsEnumerable().Reverse(), all.Take(3).Select(r => (string)r["Id"]));
        var (_, last, _) = await host.PostAsync("/insights/Auth0EmailSyncOrchestration/Auth0EmailSyncOrchestrationGetLastSucessfulQuery", new { });
        Assert.Equal(ids[2], (string)last["Id"]);
    }
}
