/*
 * Query contract for system month metrics. It offers a paged listing, a lookup by id and a query
 * for the last metric, and the latter two each return a single SystemMonthMetricModel.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Models;
namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Queries
{

    public interface ISystemMonthMetricQueryHandler
    {
        Task<PagedResult<SystemMonthMetricModel>> HandleAsync(SystemMonthMetricGetAllQuery query, CancellationToken cancellationToken = default);
        Task<SystemMonthMetricModel> HandleAsync(SystemMonthMetricGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<SystemMonthMetricModel> HandleAsync(SystemMonthMetricGetLastQuery query, CancellationToken cancellationToken = default);
    }
}
