/*
 * Extends the generic orchestration query handler for the export model and adds one query that
 * returns a file's bytes.
 */
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Queries; 

public interface IAngularTranslationExportOrchestrationQueryHandler : IOrchestrationQueryHandler<AngularTranslationExportOrchestrationModel> {
    Task<byte[]> HandleAsync(AngularTranslationExportOrchestrationGetFileQuery query, CancellationToken cancellationToken = default);
}
