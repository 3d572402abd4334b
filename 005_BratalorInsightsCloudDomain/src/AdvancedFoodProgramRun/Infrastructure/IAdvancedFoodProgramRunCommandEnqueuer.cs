/*
 * Declares enqueueing for a single command type: the results-run command that
 * IAdvancedFoodProgramRunCommandHandler also handles.
 */
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Infrastructure; 

public interface IAdvancedFoodProgramRunCommandEnqueuer {
    Task EnqueueAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunResultsRunRunRequest> command, CancellationToken cancellationToken = default);
}
