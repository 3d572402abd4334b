/*
 * Query contract for account metrics: paged models, one model by id, or a paged list of ids alone.
 */
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Models;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Queries
{
    public interface IAccountMetricQueryHandler
    {
        Task<PagedResult<AccountMetricModel>> HandleAsync(AccountMetricGetAllQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns ids as strings in pages, without loading the full models.
        /// </summary>
        Task<PagedResult<string>> HandleAsync(AccountMetricGetAllIdsQuery query, CancellationToken cancellationToken = default);
        Task<AccountMetricModel> HandleAsync(AccountMetricGetByIdQuery query, CancellationToken cancellationToken = default);
    }
}
