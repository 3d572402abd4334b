/*
 * Queues the results-run command, the same command type that the command handler's task-only
 * HandleAsync overload accepts, instead of running it inline.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure
{
    public interface ICompassProgramRunCommandEnqueuer
    {
        Task EnqueueAsync(CompassProgramRunCommand<CompassProgramRunResultsRunRunRequest> command,
            CancellationToken cancellationToken = default);
    }
}
