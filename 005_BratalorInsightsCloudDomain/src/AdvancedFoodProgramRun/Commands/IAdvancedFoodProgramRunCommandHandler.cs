/*
 * Declares the commands for an advanced food program run. They cover creation, several targeted
 * changes, result generation and a results run. The changes set the questionnaire result version,
 * the scan id, the note, the settings and the diet settings. Every overload except the results run
 * returns the updated AdvancedFoodProgramRunModel.
 */
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands;

public interface IAdvancedFoodProgramRunCommandHandler {
    Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunCreateRequest> command, CancellationToken cancellationToken = default);
    Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunChangeQuestionnaireResultVersionRequest> command, CancellationToken cancellationToken = default);
    Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunChangeSparkScanIdRequest> command, CancellationToken cancellationToken = default);
    Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunChangeNoteRequest> command, CancellationToken cancellationToken = default);
    Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunChangeSettingsRequest> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// Generating results returns the run model, unlike the results-run overload below.
    /// </summary>
    Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunGenerateResultsRequest> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns no model. IAdvancedFoodProgramRunCommandEnqueuer.EnqueueAsync takes this same
    /// command type.
    /// </summary>
    Task HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunResultsRunRunRequest> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// Diet settings have their own request, separate from the general settings change above.
    /// </summary>
    Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunCommand<AdvancedFoodProgramRunChangeSettingsDietRequest> command, CancellationToken cancellationToken = default);
}
