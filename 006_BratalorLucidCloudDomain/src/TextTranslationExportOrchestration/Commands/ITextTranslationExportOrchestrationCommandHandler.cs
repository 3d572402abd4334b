/*
 * Declares the commands that drive an export orchestration: create it from an input model, process
 * an export step, rewind it, or terminate it. Each command wraps a request type, and that generic
 * argument selects the overload.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Commands;

public interface ITextTranslationExportOrchestrationCommandHandler
{
	Task<TextTranslationExportOrchestrationModel> HandleAsync(
		TextTranslationExportOrchestrationCommand<OrchestrationCreateRequest<TextTranslationExportOrchestrationInputModel>> command, CancellationToken cancellationToken = default);

	/// <summary>
	/// Unlike the other three, processing an export returns a progress model rather than the
	/// orchestration model.
	/// </summary>
	Task<TextTranslationExportOrchestrationProgressModel> HandleAsync(
		TextTranslationExportOrchestrationCommand<TextTranslationExportOrchestrationProcessExportRequest> command, CancellationToken cancellationToken = default);

	/// <summary>
	/// Rewind and terminate reuse the shared orchestration request types instead of export-specific
	/// ones.
	/// </summary>
	Task<TextTranslationExportOrchestrationModel> HandleAsync(
		TextTranslationExportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);

	Task<TextTranslationExportOrchestrationModel> HandleAsync(
		TextTranslationExportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
