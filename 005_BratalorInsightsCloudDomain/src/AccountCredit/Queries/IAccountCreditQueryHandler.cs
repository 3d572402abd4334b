/*
 * Read side for account credits. It serves a credit by id, a paged list, and remote-client
 * progress for past months and for the current month.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountCredit.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountCredit.Queries
{
    public interface IAccountCreditQueryHandler
    {
        Task<AccountCreditModel>
            HandleAsync(AccountCreditGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Past months yield a sequence of per-month progress models. The current month yields a
        /// single model of a different type.
        /// </summary>
        Task<IEnumerable<AccountCreditPastMonthRemoteClientProgressModel>>
            HandleAsync(AccountCreditGetPastMonthsRemoteClientProgressQuery query,
                CancellationToken cancellationToken = default);

        Task<AccountCreditCurrentMonthRemoteClientProgressModel>
            HandleAsync(AccountCreditGetCurrentMonthRemoteClientProgressQuery query,
                CancellationToken cancellationToken = default);

        Task<PagedResult<AccountCreditModel>>
            HandleAsync(AccountCreditGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
