/*
 * Read-side run: a RunModel plus the log entries and the Full flag, which the constructor defaults
 * to false.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Run.Models;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Models;

public class ScanCountRunModel : RunModel
{
    public ScanCountRunModel()
    {
        Full = false;
    }

    public IEnumerable<ScanCountRunLogEntryModel> LogEntries { get; set; }
    public bool Full { get; set; }
}
