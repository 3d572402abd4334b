/*
 * Carries the single log entry that ScanCountRunAggregate.Apply wraps and appends to the run's
 * log.
 */
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.SessionCounter.Domain.ScanCountRun.Models;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Commands.Requests;

public class ScanCountRunAddLogEntryRequest : IScanCountRunRequest, IAggregateRequest
{
    public ScanCountRunLogEntryModel LogEntry { get; set; }
}
