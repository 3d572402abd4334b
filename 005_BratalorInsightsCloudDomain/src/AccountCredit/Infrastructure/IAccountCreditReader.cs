/*
 * Storage-side read contract for account credits: one credit by id, or a paged list. It uses the
 * same query types and return types as the credit query handler.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountCredit.Models;
using Bratalor.Insights.Cloud.Domain.AccountCredit.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountCredit.Infrastructure
{
    public interface IAccountCreditReader
    {
        Task<AccountCreditModel>
            HandleAsync(AccountCreditGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AccountCreditModel>>
            HandleAsync(AccountCreditGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
