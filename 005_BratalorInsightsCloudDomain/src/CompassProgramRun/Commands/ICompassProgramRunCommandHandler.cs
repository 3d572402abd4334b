/*
 * Write contract for compass program runs. Each request type is wrapped in a
 * CompassProgramRunCommand, and the compiler chooses the HandleAsync overload by that request
 * type. The requests cover creation; changes to single fields such as the questionnaire result
 * version, scan id, note and settings; three kinds of shopping list edits; and changes to the
 * selected service and system ids. All overloads but one return the resulting
 * CompassProgramRunModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;

#nullable enable
namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands
{
    public interface ICompassProgramRunCommandHandler
    {
        Task<CompassProgramRunModel> HandleAsync(CompassProgramRunCommand<CompassProgramRunCreateRequest> command,
            CancellationToken cancellationToken = default);

        Task<CompassProgramRunModel> HandleAsync(
            CompassProgramRunCommand<CompassProgramRunChangeQuestionnaireResultVersionRequest> command,
            CancellationToken cancellationToken = default);

        Task<CompassProgramRunModel> HandleAsync(
            CompassProgramRunCommand<CompassProgramRunChangeSparkScanIdRequest> command,
            CancellationToken cancellationToken = default);

        Task<CompassProgramRunModel> HandleAsync(CompassProgramRunCommand<CompassProgramRunChangeNoteRequest> command,
            CancellationToken cancellationToken = default);

        Task<CompassProgramRunModel> HandleAsync(
            CompassProgramRunCommand<CompassProgramRunChangeSettingsRequest> command,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Generating results returns the model. ICompassProgramRunCommandEnqueuer accepts the
        /// results-run command declared next, so that request can be queued as well as handled
        /// directly.
        /// </summary>
        Task<CompassProgramRunModel> HandleAsync(
            CompassProgramRunCommand<CompassProgramRunGenerateResultsRequest> command,
            CancellationToken cancellationToken = default);
        
        /// <summary>
        /// This is the only overload here that returns no model. Callers that need the run's
        /// updated state must fetch it again through a query.
        /// </summary>
        Task HandleAsync(
            CompassProgramRunCommand<CompassProgramRunResultsRunRunRequest> command,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// There are three separate shopping list overloads: one for the list itself, one for
        /// manually added entries and one for the combined list, so each part can be changed on its
        /// own.
        /// </summary>
        Task<CompassProgramRunModel> HandleAsync(
            CompassProgramRunCommand<CompassProgramRunChangeShoppingListRequest> command,
            CancellationToken cancellationToken = default);

        Task<CompassProgramRunModel> HandleAsync(
            CompassProgramRunCommand<CompassProgramRunChangeShoppingListManuallyAddedRequest> command,
            CancellationToken cancellationToken = default);

        Task<CompassProgramRunModel> HandleAsync(
            CompassProgramRunCommand<CompassProgramRunChangeShoppingListCombinedRequest> command,
            CancellationToken cancellationToken = default);
            
        Task<CompassProgramRunModel> HandleAsync(
            CompassProgramRunCommand<CompassProgramRunChangeSelectedServiceIdsRequest> command,
            CancellationToken cancellationToken = default);
            
        Task<CompassProgramRunModel> HandleAsync(
            CompassProgramRunCommand<CompassProgramRunChangeSelectedSystemIdsRequest> command,
            CancellationToken cancellationToken = default);
    }
}
