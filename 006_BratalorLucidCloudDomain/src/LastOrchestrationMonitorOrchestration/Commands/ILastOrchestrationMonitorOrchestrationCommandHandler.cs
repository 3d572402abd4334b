/*
 * Command side of the last-orchestration monitor orchestration. Create, send-notifications, rewind
 * and terminate requests are each wrapped in LastOrchestrationMonitorOrchestrationCommand<T> and
 * dispatched by request type. Create, rewind and terminate reuse CloudCore's generic orchestration
 * requests.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands;

/// <summary>
/// Define una interface para el manejador de comandos de LastOrchestrationMonitorOrchestration.
/// </summary>
public interface ILastOrchestrationMonitorOrchestrationCommandHandler
{
	/// <summary>
	/// Created from OrchestrationCreateWithoutInputRequest, so no input model is supplied when it
	/// starts.
	/// </summary>
	Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default);
	/// <summary>
	/// The send-notifications step returns a progress model, while the other overloads return the
	/// orchestration model.
	/// </summary>
	Task<LastOrchestrationMonitorOrchestrationProgressModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<LastOrchestrationMonitorOrchestrationSendNotificationsRequest> command, CancellationToken cancellationToken = default);
	Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
	Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
