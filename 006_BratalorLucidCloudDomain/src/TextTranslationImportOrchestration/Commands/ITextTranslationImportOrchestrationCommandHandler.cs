/*
 * Declares the commands that drive an import orchestration: create it from an input model, process
 * an import step, rewind it, or terminate it. The request type wrapped by each command selects the
 * overload.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Commands;

public interface ITextTranslationImportOrchestrationCommandHandler
{
	Task<TextTranslationImportOrchestrationModel> HandleAsync(
		TextTranslationImportOrchestrationCommand<OrchestrationCreateRequest
			<TextTranslationImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);

	/// <summary>
	/// Only the processing command returns a progress model; the others return the orchestration
	/// model.
	/// </summary>
	Task<TextTranslationImportOrchestrationProgressModel> HandleAsync(
		TextTranslationImportOrchestrationCommand<TextTranslationImportOrchestrationProcessImportRequest> command, 
		CancellationToken cancellationToken = default);

	/// <summary>
	/// Rewind and terminate reuse the shared orchestration request types, as the export handler
	/// does.
	/// </summary>
	Task<TextTranslationImportOrchestrationModel> HandleAsync(
		TextTranslationImportOrchestrationCommand<OrchestrationRewindRequest> command, 
		CancellationToken cancellationToken = default);

	Task<TextTranslationImportOrchestrationModel> HandleAsync(
		TextTranslationImportOrchestrationCommand<OrchestrationTerminateRequest> command, 
		CancellationToken cancellationToken = default);
}
