/*
 * Adapts the domain's Compass program run command enqueuer to the host's CommandQueue. Each
 * results-run request command is handed straight to the queue's EnqueueAsync, and that call's task
 * is returned to the caller.
 */
using Backend.Host;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure;

namespace Backend.Insights.CompassProgramRun;

public class CompassProgramRunCommandEnqueuer : ICompassProgramRunCommandEnqueuer
{
    /// <summary>
    /// Injected once and used by every EnqueueAsync call on this instance.
    /// </summary>
    private readonly CommandQueue queue;

    public CompassProgramRunCommandEnqueuer(CommandQueue queue)
    {
        this.queue = queue;
    }

    public Task EnqueueAsync(CompassProgramRunCommand<CompassProgramRunResultsRunRunRequest> command, CancellationToken cancellationToken = default) => queue.EnqueueAsync(command);
}
