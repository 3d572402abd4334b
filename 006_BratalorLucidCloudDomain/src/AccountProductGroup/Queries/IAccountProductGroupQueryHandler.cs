/*
 * Query side for account product groups, where each HandleAsync overload is chosen by the query
 * type. The return type tells the shape of the result: the plain model, a details model, or a
 * paged summary model.
 */
namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Queries;

using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Models;

public interface IAccountProductGroupQueryHandler
{
    Task<AccountProductGroupModel> HandleAsync(
        AccountProductGroupGetByIdQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Looks up a group by name instead of by id and returns a single model.
    /// </summary>
    Task<AccountProductGroupModel> HandleAsync(
        AccountProductGroupGetByNameQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<AccountProductGroupModel>> HandleAsync(
        AccountProductGroupGetAllQuery query,
        CancellationToken cancellationToken = default);

    Task<AccountProductGroupWithDetailsModel> HandleAsync(
        AccountProductGroupGetByIdWithDetailsQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Summaries are paged like the full list but return AccountProductGroupSummaryModel items.
    /// </summary>
    Task<PagedResult<AccountProductGroupSummaryModel>> HandleAsync(
        AccountProductGroupGetAllSummariesQuery query,
        CancellationToken cancellationToken = default);
}
