/*
 * Extends the shared orchestration query handler for export orchestrations. It adds one query that
 * returns the localization file as a byte array.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Queries;

public interface ITextTranslationExportOrchestrationQueryHandler :
	IOrchestrationQueryHandler<TextTranslationExportOrchestrationModel>
{
	Task<byte[]> HandleAsync(TextTranslationExportOrchestrationGetLocalizationFileQuery query,
		CancellationToken cancellationToken = default);
}
