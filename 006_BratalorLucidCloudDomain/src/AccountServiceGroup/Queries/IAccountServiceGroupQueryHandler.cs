/*
 * Query side for account service groups, with one overload per query type. The overloads return a
 * single model by id or by name, a paged list, a details model by id, or paged summaries.
 */
namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Queries;

using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Models;

public interface IAccountServiceGroupQueryHandler
{
    Task<AccountServiceGroupModel> HandleAsync(
        AccountServiceGroupGetByIdQuery query,
        CancellationToken cancellationToken = default);

    Task<AccountServiceGroupModel> HandleAsync(
        AccountServiceGroupGetByNameQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<AccountServiceGroupModel>> HandleAsync(
        AccountServiceGroupGetAllQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The details variant returns AccountServiceGroupWithDetailsModel instead of the plain model.
    /// </summary>
    Task<AccountServiceGroupWithDetailsModel> HandleAsync(
        AccountServiceGroupGetByIdWithDetailsQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Summaries are paged the same way as the full list but carry the summary model type.
    /// </summary>
    Task<PagedResult<AccountServiceGroupSummaryModel>> HandleAsync(
        AccountServiceGroupGetAllSummariesQuery query,
        CancellationToken cancellationToken = default);
}
