/*
 * Reads account login entries that match a query and returns them wrapped in a PagedResult, so a
 * large set comes back a page at a time.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Account.Infrastructure
{
    public interface IAccountLoginReader
    {
        Task<PagedResult<AccountLoginEntryModel>> HandleAsync(AccountGetAllAccountLoginQuery query,
            CancellationToken cancellationToken = default);
    }
}
