/*
 * Command contract for system month metrics. The add and change overloads return the resulting
 * SystemMonthMetricModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Models;
namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands
{

    public interface ISystemMonthMetricCommandHandler
    {
        Task<SystemMonthMetricModel> HandleAsync(SystemMonthMetricCommand<SystemMonthMetricChangeRequest> command, CancellationToken cancellationToken = default);
        Task<SystemMonthMetricModel> HandleAsync(SystemMonthMetricCommand<SystemMonthMetricAddRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Remove returns a plain Task, so callers get no model back, only completion or an
        /// exception.
        /// </summary>
        Task HandleAsync(SystemMonthMetricCommand<SystemMonthMetricRemoveRequest> command, CancellationToken cancellationToken = default);
    }
}
