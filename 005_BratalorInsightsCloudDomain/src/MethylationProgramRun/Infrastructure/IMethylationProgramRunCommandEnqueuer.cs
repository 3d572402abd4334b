/*
 * Declares an asynchronous enqueue for a single command shape, the MethylationProgramRunCommand
 * carrying a MethylationProgramRunResultsRunRunRequest. This is the same shape that the
 * Task-returning overload of the command handler accepts.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Infrastructure
{
    public interface IMethylationProgramRunCommandEnqueuer
    {
        Task EnqueueAsync(MethylationProgramRunCommand<MethylationProgramRunResultsRunRunRequest> command, CancellationToken cancellationToken = default);
    }
}
