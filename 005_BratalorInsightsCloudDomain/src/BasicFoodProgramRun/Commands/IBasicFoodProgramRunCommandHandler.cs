/*
 * Declares the commands on a basic food program run, with one HandleAsync overload per request
 * type in BasicFoodProgramRunCommand. Create returns the updated run model. So do the change
 * requests for the questionnaire result version, spark scan id, note and settings. Generating
 * results also returns the model.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Queries;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands
{
    public interface IBasicFoodProgramRunCommandHandler
    {
        Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunCommand<Requests.BasicFoodProgramRunCreateRequest> command, CancellationToken cancellationToken = default);
        Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunCommand<Requests.BasicFoodProgramRunChangeQuestionnaireResultVersionRequest> command, CancellationToken cancellationToken = default);
        Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunCommand<Requests.BasicFoodProgramRunChangeSparkScanIdRequest> command, CancellationToken cancellationToken = default);
        Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunCommand<Requests.BasicFoodProgramRunChangeNoteRequest> command, CancellationToken cancellationToken = default);
        Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunCommand<Requests.BasicFoodProgramRunChangeSettingsRequest> command, CancellationToken cancellationToken = default);
        Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunCommand<Requests.BasicFoodProgramRunGenerateResultsRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// This overload returns no model, only a Task. Its command type is the one
        /// IBasicFoodProgramRunCommandEnqueuer accepts.
        /// </summary>
        Task HandleAsync(BasicFoodProgramRunCommand<Requests.BasicFoodProgramRunResultsRunRunRequest> command, CancellationToken cancellationToken = default);
    }
}
