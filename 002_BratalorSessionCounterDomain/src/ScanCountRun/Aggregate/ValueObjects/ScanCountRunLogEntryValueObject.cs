/*
 * Read-only copy of a log entry model's date, duration and description, stored in
 * ScanCountRunAggregate.LogEntries. Only this class can set its values.
 */
using System;
using Bratalor.SessionCounter.Domain.ScanCountRun.Models;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Aggregate.ValueObjects;

public class ScanCountRunLogEntryValueObject
{
    // For serialization
    private ScanCountRunLogEntryValueObject()
    {
    }

    public ScanCountRunLogEntryValueObject(ScanCountRunLogEntryModel model)
    {
        RunDate = model.RunDate;
        Duration = model.Duration;
        Description = model.Description;
    }

    public DateTime RunDate { get; private set; }
    public TimeSpan Duration { get; private set; }
    public string Description { get; private set; }
}
