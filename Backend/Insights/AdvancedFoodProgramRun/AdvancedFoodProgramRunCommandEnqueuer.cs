/*
 * Puts advanced food program run commands that carry a results run request onto the shared command
 * queue. Each command is handed straight to the queue's EnqueueAsync, and its task is returned to
 * the caller.
 */
using Backend.Host;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Infrastructure;

namespace Backend.Insights.AdvancedFoodProgramRun;

public class AdvancedFoodProgramRunCommandEnqueuer : IAdvancedFoodProgramRunCommandEnqueuer
{
    /// <summary>
    /// The queue comes in through the constructor, so every command sent through this class reaches
    /// that one queue.
    /// </summary>
    private readonly CommandQueue queue;

    public AdvancedFoodProgramRunCommandEnqueuer(CommandQueue queue)
    {
        this.queue = queue;
    }

    public Task EnqueueAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunResultsRunRunRequest> command, CancellationToken cancellationToken = default) => queue.EnqueueAsync(command);
}
