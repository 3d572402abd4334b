/*
 * Options for starting a scan count run; by default the handler enqueues a run command after the
 * insert, and the run is not Full.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Commands.Requests;

public class ScanCountRunCreateRequest : IScanCountRunRequest, IAggregateRequest
{
    public ScanCountRunCreateRequest()
    {
        Enqueue = true;
        Full = false;
    }

    public bool Enqueue { get; set; }
    public bool Full { get; set; }
}
