/*
 * Commands for the app translation export orchestration. Create takes an
 * AppTranslationExportOrchestrationInputModel wrapped in the shared OrchestrationCreateRequest.
 * Rewind and terminate reuse the shared orchestration request types and return the updated model.
 * Process export is the only request specific to this orchestration.
 */
namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Commands;

using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Models;

public interface IAppTranslationExportOrchestrationCommandHandler
{
    Task<AppTranslationExportOrchestrationModel> HandleAsync(
        AppTranslationExportOrchestrationCommand<OrchestrationCreateRequest<AppTranslationExportOrchestrationInputModel>> command,
        CancellationToken cancellationToken = default);
        
    /// <summary>
    /// Processing an export returns only a Task, so callers get no model from this step.
    /// </summary>
    Task HandleAsync(
        AppTranslationExportOrchestrationCommand<AppTranslationExportOrchestrationProcessExportRequest> command,
        CancellationToken cancellationToken = default);

    Task<AppTranslationExportOrchestrationModel> HandleAsync(
        AppTranslationExportOrchestrationCommand<OrchestrationRewindRequest> command,
        CancellationToken cancellationToken = default);

    Task<AppTranslationExportOrchestrationModel> HandleAsync(
        AppTranslationExportOrchestrationCommand<OrchestrationTerminateRequest> command,
        CancellationToken cancellationToken = default);
}
