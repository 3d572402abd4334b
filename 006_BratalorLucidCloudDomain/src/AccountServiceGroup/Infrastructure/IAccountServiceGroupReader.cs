/*
 * Read-only access for account service groups, limited to a lookup by id and a paged listing. Each
 * method is dispatched by the query type passed in.
 */
namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Infrastructure;

using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Models;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Queries;

public interface IAccountServiceGroupReader
{
    Task<AccountServiceGroupModel> HandleAsync(
        AccountServiceGroupGetByIdQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The listing returns a PagedResult rather than a plain collection.
    /// </summary>
    Task<PagedResult<AccountServiceGroupModel>> HandleAsync(
        AccountServiceGroupGetAllQuery query,
        CancellationToken cancellationToken = default);
}
