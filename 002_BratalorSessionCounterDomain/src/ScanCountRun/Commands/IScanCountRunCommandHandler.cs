/*
 * Command entry for scan count runs, with three overloads. Create and cancel return the run model,
 * while the run request returns a bare Task, so its caller receives no model from it.
 */
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;
using Bratalor.SessionCounter.Domain.ScanCountRun.Models;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Commands
{
    public interface IScanCountRunCommandHandler
    {
        Task<ScanCountRunModel> HandleAsync(ScanCountRunCommand<Requests.ScanCountRunCreateRequest> command);
        Task<ScanCountRunModel> HandleAsync(ScanCountRunCommand<RunCancelRequest> command);
        Task HandleAsync(ScanCountRunCommand<RunRunRequest> command);
    }
}
