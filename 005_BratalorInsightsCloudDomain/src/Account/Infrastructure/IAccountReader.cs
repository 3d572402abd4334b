/*
 * Storage-side read contract for accounts. It covers lookup by id, paged lists of full models,
 * paged lists of bare id strings, and a yes/no membership check for a user. The query type passed
 * in selects the overload.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Account.Infrastructure
{
    public interface IAccountReader
    {
        Task<AccountModel> HandleAsync(AccountGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AccountModel>> HandleAsync(AccountGetAllQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<string>> HandleAsync(AccountGetAllIdsQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns only a bool, so the caller learns whether the user belongs to some account but
        /// not which one.
        /// </summary>
        Task<bool> HandleAsync(AccountIsUserInAnyAccountQuery query,
            CancellationToken cancellationToken = default);
    }
}
