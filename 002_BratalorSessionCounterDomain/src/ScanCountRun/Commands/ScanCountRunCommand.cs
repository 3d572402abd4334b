/*
 * Pairs a run identifier with a request and user id; any IAggregateRequest fits, so RunRunRequest
 * and RunCancelRequest can be wrapped too.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Commands;

public class ScanCountRunCommand<T> : AggregateCommand<ScanCountRunIdentifier, T>
    where T : ZettaVision.CloudCore.Domain.Requests.IAggregateRequest
{
    public ScanCountRunCommand(ScanCountRunIdentifier identifier, T request, string userId)
        : base(identifier, request, userId)
    {
    }
}
