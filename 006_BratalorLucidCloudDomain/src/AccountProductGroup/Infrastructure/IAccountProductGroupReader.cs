/*
 * Read-only access for account product groups that exposes only the by-id lookup and the paged
 * listing. This is a narrower set than the query handler in the Queries namespace.
 */
namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Infrastructure;

using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Models;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Queries;

public interface IAccountProductGroupReader
{
    Task<AccountProductGroupModel> HandleAsync(
        AccountProductGroupGetByIdQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Results come back wrapped in PagedResult rather than as a plain list.
    /// </summary>
    Task<PagedResult<AccountProductGroupModel>> HandleAsync(
        AccountProductGroupGetAllQuery query,
        CancellationToken cancellationToken = default);
}
