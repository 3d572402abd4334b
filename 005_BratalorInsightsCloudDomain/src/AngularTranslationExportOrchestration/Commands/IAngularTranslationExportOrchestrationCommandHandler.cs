/*
 * Declares the commands for the Angular translation export orchestration: create with an
 * AngularTranslationExportOrchestrationInputModel, process the export, rewind and terminate.
 * Create, rewind and terminate use the shared orchestration request types and return the
 * orchestration model.
 */
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Commands;

public interface IAngularTranslationExportOrchestrationCommandHandler {
    Task<AngularTranslationExportOrchestrationModel> HandleAsync(AngularTranslationExportOrchestrationCommand<OrchestrationCreateRequest<AngularTranslationExportOrchestrationInputModel>> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// Only the process-export overload returns a bare Task, with no model.
    /// </summary>
    Task HandleAsync(AngularTranslationExportOrchestrationCommand<AngularTranslationExportOrchestrationProcessExportRequest> command, CancellationToken cancellationToken = default);
    Task<AngularTranslationExportOrchestrationModel> HandleAsync(AngularTranslationExportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
    Task<AngularTranslationExportOrchestrationModel> HandleAsync(AngularTranslationExportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
