/*
 * Hands a run-request command to a queue asynchronously. It accepts no other command type.
 */
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure
{
    public interface IScanCountRunCommandEnqueuer
    {
        Task EnqueueAsync(ScanCountRunCommand<RunRunRequest> command);
    }
}
