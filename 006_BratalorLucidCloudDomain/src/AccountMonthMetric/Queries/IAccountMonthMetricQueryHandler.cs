/*
 * Query contract for monthly account metrics: a paged list, a single record by id, and a get-last
 * query that returns one model.
 */
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Models;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Queries
{
    public interface IAccountMonthMetricQueryHandler
    {
        Task<PagedResult<AccountMonthMetricModel>> HandleAsync(AccountMonthMetricGetAllQuery query, CancellationToken cancellationToken = default);

        Task<AccountMonthMetricModel> HandleAsync(AccountMonthMetricGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns one model rather than a page, unlike the get-all query.
        /// </summary>
        Task<AccountMonthMetricModel> HandleAsync(AccountMonthMetricGetLastQuery query, CancellationToken cancellationToken = default);
    }
}
