/*
 * Command side of the reminder orchestration: create, process, rewind and terminate requests are
 * each wrapped in ReminderOrchestrationCommand<T> and routed by request type. Create, rewind and
 * terminate come from CloudCore's generic orchestration requests.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Commands;

/// <summary>
/// Define una interface para el manejador de comandos de ReminderOrchestration.
/// </summary>
public interface IReminderOrchestrationCommandHandler
{
	/// <summary>
	/// Started from OrchestrationCreateWithoutInputRequest, so no input model is passed when it is
	/// created.
	/// </summary>
	Task<ReminderOrchestrationModel> HandleAsync(ReminderOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default);
	/// <summary>
	/// Processing returns a progress result model instead of the orchestration model.
	/// </summary>
	Task<ReminderOrchestrationProgressResultModel> HandleAsync(ReminderOrchestrationCommand<ReminderOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);
	Task<ReminderOrchestrationModel> HandleAsync(ReminderOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
	Task<ReminderOrchestrationModel> HandleAsync(ReminderOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
