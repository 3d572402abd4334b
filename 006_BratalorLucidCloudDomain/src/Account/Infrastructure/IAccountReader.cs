/*
 * Read contract for accounts: one AccountModel by id, or a PagedResult of them for a get-all
 * query, with each overload selected by query type.
 */
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Account.Infrastructure
{
    public interface IAccountReader
    {
        Task<AccountModel> HandleAsync(AccountGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AccountModel>> HandleAsync(AccountGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
