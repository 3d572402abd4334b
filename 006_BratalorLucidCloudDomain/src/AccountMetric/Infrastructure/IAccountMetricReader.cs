/*
 * Read contract for account metrics: one AccountMetricModel by id or a PagedResult of them, chosen
 * by query type and cancellable.
 */
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Models;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Queries;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Infrastructure
{
    public interface IAccountMetricReader
    {
        Task<AccountMetricModel> HandleAsync(AccountMetricGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AccountMetricModel>> HandleAsync(AccountMetricGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
