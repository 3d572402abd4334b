/*
 * Declares a queue entry point for results-run commands. EnqueueAsync takes the same command type
 * that the command handler's Task-only overload handles.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Infrastructure
{
    public interface IBasicFoodProgramRunCommandEnqueuer
    {
        Task EnqueueAsync(BasicFoodProgramRunCommand<BasicFoodProgramRunResultsRunRunRequest> command, CancellationToken cancellationToken = default);
    }
}
