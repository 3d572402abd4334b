/*
 * Places program-run commands on the host's command queue rather than running them at once.
 */
using Backend.Host;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Infrastructure;

namespace Backend.Insights.BasicFoodProgramRun;

public class BasicFoodProgramRunCommandEnqueuer : IBasicFoodProgramRunCommandEnqueuer
{
    private readonly CommandQueue queue;

    public BasicFoodProgramRunCommandEnqueuer(CommandQueue queue)
    {
        this.queue = queue;
    }

    /// <summary>
    /// Only this one request type is accepted. The command is handed to the queue unchanged, and
    /// the queue's own task is returned.
    /// </summary>
    public Task EnqueueAsync(BasicFoodProgramRunCommand<BasicFoodProgramRunResultsRunRunRequest> command, CancellationToken cancellationToken = default) => queue.EnqueueAsync(command);
}
