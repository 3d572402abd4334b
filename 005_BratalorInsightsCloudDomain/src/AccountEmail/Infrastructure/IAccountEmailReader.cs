/*
 * Storage-side read contract for account emails: one email by id, a paged list, and the next email
 * id.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Models;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Infrastructure
{
    public interface IAccountEmailReader
    {
        Task<AccountEmailModel>
            HandleAsync(AccountEmailGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AccountEmailModel>>
            HandleAsync(AccountEmailGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The next id is obtained through a query object and comes back as a string.
        /// </summary>
        Task<string>
            HandleAsync(AccountEmailGetNextIdQuery query, CancellationToken cancellationToken = default);
    }
}
