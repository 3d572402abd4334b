/*
 * Drives the insights account import orchestration through four commands. Create takes the core
 * library's generic OrchestrationCreateRequest closed over this feature's input model. Process
 * uses a feature-specific request and returns a process result model. Rewind and terminate reuse
 * the core library's request types. Each command travels in the feature's generic command wrapper.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Commands;

public interface IInsightsAccountImportOrchestrationCommandHandler
{
	Task<InsightsAccountImportOrchestrationModel?> HandleAsync(InsightsAccountImportOrchestrationCommand<OrchestrationCreateRequest<InsightsAccountImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);
	/// <summary>
	/// Only this overload returns a non-nullable result model.
	/// </summary>
	Task<InsightsAccountImportOrchestrationProcessResultModel> HandleAsync(InsightsAccountImportOrchestrationCommand<InsightsAccountImportOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);
	Task<InsightsAccountImportOrchestrationModel?> HandleAsync(InsightsAccountImportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
	Task<InsightsAccountImportOrchestrationModel?> HandleAsync(InsightsAccountImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
