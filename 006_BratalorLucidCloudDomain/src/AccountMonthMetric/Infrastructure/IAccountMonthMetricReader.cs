/*
 * Read contract for monthly account metrics: one AccountMonthMetricModel by id or a PagedResult of
 * them, with each overload picked by query type and cancellable.
 */
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Models;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Queries;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Infrastructure
{
    public interface IAccountMonthMetricReader
    {
        Task<AccountMonthMetricModel> HandleAsync(AccountMonthMetricGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AccountMonthMetricModel>> HandleAsync(AccountMonthMetricGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
