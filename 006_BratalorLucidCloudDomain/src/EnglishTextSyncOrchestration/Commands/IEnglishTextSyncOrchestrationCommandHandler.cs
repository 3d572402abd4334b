/*
 * Command side of the English text sync orchestration. One handler takes create, process, rewind
 * and terminate requests, each wrapped in EnglishTextSyncOrchestrationCommand<T> and routed by
 * that request type. Create, rewind and terminate reuse CloudCore's generic orchestration
 * requests, while processing uses a request defined for this orchestration.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Commands;

/// <summary>
/// Define una interface para el manejador de comandos de EnglishTextSyncOrchestration.
/// </summary>
public interface IEnglishTextSyncOrchestrationCommandHandler
{
	/// <summary>
	/// The create request carries an EnglishTextSyncOrchestrationCreateInputModel as its input.
	/// </summary>
	Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationCommand<OrchestrationCreateRequest<EnglishTextSyncOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);
	/// <summary>
	/// Processing returns a progress model, while the other three overloads return the
	/// orchestration model.
	/// </summary>
	Task<EnglishTextSyncOrchestrationProgressModel> HandleAsync(EnglishTextSyncOrchestrationCommand<EnglishTextSyncOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);
	Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
	Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
