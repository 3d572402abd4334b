/*
 * Tracks one scan count run on top of RunAggregate, adding a Full flag and a log of entries. A new
 * run starts Pending, with Full taken from the create request. Each Apply of an add-log-entry
 * request copies the existing entries into a new list, appends one entry, replaces LogEntries and
 * then refreshes the run's duration.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Run.Aggregate;
using ZettaVision.CloudCore.Domain.Run.Models;
using Bratalor.SessionCounter.Domain.ScanCountRun.Aggregate.ValueObjects;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands.Requests;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Aggregate;

public class ScanCountRunAggregate : RunAggregate
{
    // For serialization
    private ScanCountRunAggregate()
    {
        // Full starts false before any stored value is set.
        Full = false;
    }

    public ScanCountRunAggregate(ScanCountRunIdentifier identifier, ScanCountRunCreateRequest request)
    {
        Id = identifier.Id;
        State = RunStateEnum.Pending;
        Full = request.Full;
    }

    [Identifier("ScanCountRuns")]
    public new string Id
    {
        get => base.Id;
        private set => base.Id = value;
    }

    public IEnumerable<ScanCountRunLogEntryValueObject> LogEntries { get; set; }
    public bool Full { get; set; }
    
    public void Apply(ScanCountRunAddLogEntryRequest request)
    {
        // A new list is built instead of adding in place, so this works whether LogEntries is null
        // or holds any read-only sequence.
        var logEntries = LogEntries == null
            ? new List<ScanCountRunLogEntryValueObject>()
            : new List<ScanCountRunLogEntryValueObject>(LogEntries);

        logEntries.Add(new ScanCountRunLogEntryValueObject(request.LogEntry));
        LogEntries = logEntries;
        UpdateDuration();
    }
}
