/*
 * Command side of the month metric orchestration. One handler takes create, account-batch
 * processing, month processing, rewind and terminate requests, each wrapped in
 * MonthMetricOrchestrationCommand<T> and dispatched by request type. Create, rewind and terminate
 * use CloudCore's generic orchestration requests; the two processing steps use requests defined
 * for this orchestration.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Commands;

/// <summary>
/// Define una interface para el manejador de comandos de MonthMetricOrchestration.
/// </summary>
public interface IMonthMetricOrchestrationCommandHandler
{
	/// <summary>
	/// The create request carries a MonthMetricOrchestrationCreateInputModel as its input.
	/// </summary>
	Task<MonthMetricOrchestrationModel> HandleAsync(MonthMetricOrchestrationCommand<OrchestrationCreateRequest<MonthMetricOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);
	/// <summary>
	/// Each processing step returns its own result model rather than the orchestration model that
	/// create, rewind and terminate return.
	/// </summary>
	Task<MonthMetricOrchestrationProcessAccountsBatchResultModel> HandleAsync(MonthMetricOrchestrationCommand<MonthMetricOrchestrationProcessAccountsBatchRequest> command, CancellationToken cancellationToken = default);
	Task<MonthMetricOrchestrationProcessMonthsResultModel> HandleAsync(MonthMetricOrchestrationCommand<MonthMetricOrchestrationProcessMonthsRequest> command, CancellationToken cancellationToken = default);
	Task<MonthMetricOrchestrationModel> HandleAsync(MonthMetricOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
	Task<MonthMetricOrchestrationModel> HandleAsync(MonthMetricOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
