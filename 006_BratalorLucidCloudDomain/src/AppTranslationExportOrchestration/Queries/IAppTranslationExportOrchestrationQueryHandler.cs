/*
 * Extends the generic orchestration query handler for the export model. It adds one query that
 * returns the exported file as raw bytes.
 */
namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Queries;

using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Models;

public interface IAppTranslationExportOrchestrationQueryHandler
  : IOrchestrationQueryHandler<AppTranslationExportOrchestrationModel>
{
  Task<byte[]> HandleAsync(AppTranslationExportOrchestrationGetFileQuery query,
                           CancellationToken cancellationToken = default);
}
