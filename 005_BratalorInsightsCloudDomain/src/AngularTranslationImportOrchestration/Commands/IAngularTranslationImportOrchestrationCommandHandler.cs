/*
 * Declares the commands for the Angular translation import orchestration: create with an input
 * model, process the import, rewind and terminate. Its shape matches the export orchestration,
 * except that processing returns a progress model instead of nothing.
 */
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Commands;

public interface IAngularTranslationImportOrchestrationCommandHandler {
    Task<AngularTranslationImportOrchestrationModel> HandleAsync(AngularTranslationImportOrchestrationCommand<OrchestrationCreateRequest<AngularTranslationImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns AngularTranslationImportOrchestrationProgressModel, whereas the export's process
    /// overload returns a bare Task.
    /// </summary>
    Task<AngularTranslationImportOrchestrationProgressModel> HandleAsync(AngularTranslationImportOrchestrationCommand<AngularTranslationImportOrchestrationProcessImportRequest> command, CancellationToken cancellationToken = default);
    Task<AngularTranslationImportOrchestrationModel> HandleAsync(AngularTranslationImportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
    Task<AngularTranslationImportOrchestrationModel> HandleAsync(AngularTranslationImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
