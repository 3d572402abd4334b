/*
 * Write contract for the translation-import orchestration, mirroring the export handler: create,
 * rewind and terminate return TextTranslationImportOrchestrationModel, and the import-processing
 * step returns a progress model.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Commands
{
	public interface ITextTranslationImportOrchestrationCommandHandler
	{
		/// <summary>
		/// The create input is a type distinct from the export side's input model, so neither
		/// orchestration's handler accepts the other's create request.
		/// </summary>
		Task<TextTranslationImportOrchestrationModel> HandleAsync(TextTranslationImportOrchestrationCommand<OrchestrationCreateRequest<TextTranslationImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);

		/// <summary>
		/// Only this overload returns TextTranslationImportOrchestrationProgressModel; the other
		/// three return the orchestration model.
		/// </summary>
		Task<TextTranslationImportOrchestrationProgressModel> HandleAsync(TextTranslationImportOrchestrationCommand<TextTranslationImportOrchestrationProcessImportRequest> command, CancellationToken cancellationToken = default);

        Task<TextTranslationImportOrchestrationModel> HandleAsync(TextTranslationImportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);

        Task<TextTranslationImportOrchestrationModel> HandleAsync(TextTranslationImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
	}
}
