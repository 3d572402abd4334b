/*
 * Plain data shape for one run log entry, copied into ScanCountRunLogEntryValueObject.
 */
using System;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Models;

public class ScanCountRunLogEntryModel
{
    public DateTime RunDate { get; set; }
    public TimeSpan Duration { get; set; }
    public string Description { get; set; }
}
