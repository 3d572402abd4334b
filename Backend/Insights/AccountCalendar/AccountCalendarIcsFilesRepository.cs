/*
 * Stores each account calendar's .ics file as a blob named
 * accountcalendaricsfiles/{icsFileId}.ics. The put finishes before the completed task is returned,
 * and a second put with the same id goes to the same name.
 */
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Infrastructure;

namespace Backend.Insights.AccountCalendar;

/// <summary>The public calendar files, under the CDN base URL.</summary>
public class AccountCalendarIcsFilesRepository : IAccountCalendarIcsFilesRepository
{
    private readonly InsightsBlobs blobs;

    public AccountCalendarIcsFilesRepository(InsightsBlobs blobs)
    {
        this.blobs = blobs;
    }

    public Task UpsertAsync(string icsFileId, byte[] bytes, CancellationToken cancellationToken = default)
    {
        blobs.Put($"accountcalendaricsfiles/{icsFileId}.ics", bytes);
        return Task.CompletedTask;
    }
}
