/*
 * Query contract for export orchestrations: inherits the generic orchestration queries from
 * IOrchestrationQueryHandler and adds one query returning a localization file as bytes, the shape
 * the file reader returns.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Queries
{
	public interface ITextTranslationExportOrchestrationQueryHandler : IOrchestrationQueryHandler<TextTranslationExportOrchestrationModel>
	{
		Task<byte[]> HandleAsync(TextTranslationExportOrchestrationGetLocalizationFileQuery query, CancellationToken cancellationToken = default);
	}
}
