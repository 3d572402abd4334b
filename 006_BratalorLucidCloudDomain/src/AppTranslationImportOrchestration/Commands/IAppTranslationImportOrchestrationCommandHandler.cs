/*
 * Commands for the app translation import orchestration, shaped like the export handler. Create
 * takes an AppTranslationImportOrchestrationCreateInputModel through the shared
 * OrchestrationCreateRequest. There is one import-specific processing request, and the shared
 * rewind and terminate requests return the updated orchestration model.
 */
namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Commands;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Models;

public interface IAppTranslationImportOrchestrationCommandHandler
{
    Task<AppTranslationImportOrchestrationModel> HandleAsync(
        AppTranslationImportOrchestrationCommand<OrchestrationCreateRequest<AppTranslationImportOrchestrationCreateInputModel>> command,
        CancellationToken cancellationToken = default);
    /// <summary>
    /// Unlike the export side, processing an import returns an
    /// AppTranslationImportOrchestrationProgressModel rather than a bare Task.
    /// </summary>
    Task<AppTranslationImportOrchestrationProgressModel> HandleAsync(
        AppTranslationImportOrchestrationCommand<AppTranslationImportOrchestrationProcessImportRequest> command,
        CancellationToken cancellationToken = default);
    Task<AppTranslationImportOrchestrationModel> HandleAsync(
        AppTranslationImportOrchestrationCommand<OrchestrationRewindRequest> command,
        CancellationToken cancellationToken = default);

    Task<AppTranslationImportOrchestrationModel> HandleAsync(
        AppTranslationImportOrchestrationCommand<OrchestrationTerminateRequest> command,
        CancellationToken cancellationToken = default);
}
