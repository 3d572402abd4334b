/*
 * Write contract for the translation-export orchestration. Create, rewind and terminate use the
 * shared Orchestration request types and return TextTranslationExportOrchestrationModel, while the
 * export-processing step returns a progress model instead.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Commands
{
	public interface ITextTranslationExportOrchestrationCommandHandler
	{
		/// <summary>
		/// Create takes OrchestrationCreateRequest parameterised with the export input model, so
		/// the input type is fixed at compile time.
		/// </summary>
		Task<TextTranslationExportOrchestrationModel> HandleAsync(TextTranslationExportOrchestrationCommand<OrchestrationCreateRequest<TextTranslationExportOrchestrationInputModel>> command, CancellationToken cancellationToken = default);

		Task<TextTranslationExportOrchestrationProgressModel> HandleAsync(TextTranslationExportOrchestrationCommand<TextTranslationExportOrchestrationProcessExportRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Rewind and terminate reuse the generic request types that the import orchestration
        /// handler also takes.
        /// </summary>
        Task<TextTranslationExportOrchestrationModel> HandleAsync(TextTranslationExportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);

        Task<TextTranslationExportOrchestrationModel> HandleAsync(TextTranslationExportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
	}
}
