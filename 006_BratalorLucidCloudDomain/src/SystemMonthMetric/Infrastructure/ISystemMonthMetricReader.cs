/*
 * Read contract for system month metrics. It returns one metric by id or a paged list of
 * SystemMonthMetricModel, and the query type chooses the overload.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Models;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Queries;
namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Infrastructure
{

    public interface ISystemMonthMetricReader
    {
        Task<SystemMonthMetricModel> HandleAsync(SystemMonthMetricGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<SystemMonthMetricModel>> HandleAsync(SystemMonthMetricGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
