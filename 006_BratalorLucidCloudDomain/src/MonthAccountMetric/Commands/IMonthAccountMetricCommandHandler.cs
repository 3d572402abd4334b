/*
 * Write side for monthly account metrics, with change, add and remove requests wrapped in
 * MonthAccountMetricCommand<T> and dispatched by request type.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Models;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands;

/// <summary>
/// Define una interface para el manejador de comandos de MonthAccountMetric.
/// </summary>
public interface IMonthAccountMetricCommandHandler
{
	Task<MonthAccountMetricModel> HandleAsync(MonthAccountMetricCommand<MonthAccountMetricChangeRequest> command, CancellationToken cancellationToken = default);
	Task<MonthAccountMetricModel> HandleAsync(MonthAccountMetricCommand<MonthAccountMetricAddRequest> command, CancellationToken cancellationToken = default);
	/// <summary>
	/// Removal returns a bare Task, so no model comes back; add and change return the
	/// MonthAccountMetricModel.
	/// </summary>
	Task HandleAsync(MonthAccountMetricCommand<MonthAccountMetricRemoveRequest> command, CancellationToken cancellationToken = default);
}
