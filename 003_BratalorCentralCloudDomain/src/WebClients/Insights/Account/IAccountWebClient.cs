/*
 * Declares one HandleAsync overload per Insights account query or command, and the argument's type
 * picks the overload. Lookups by id or user id return one account, the get-all query returns a
 * page, and create or license-change commands return the resulting account.
 */
using Bratalor.Insights.Cloud.Domain.Account.Commands;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.WebClient.Domain.Account
{
    /// <summary>
    /// The Insights account calls that Central makes.
    /// </summary>
    public interface IAccountWebClient
    {
        Task<PagedResult<AccountModel>> HandleAsync(AccountGetAllQuery query, CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountGetByUserIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The request type inside AccountCommand is what tells the create call apart from the
        /// license change.
        /// </summary>
        Task<AccountModel> HandleAsync(AccountCommand<AccountCreateRequest> command, CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeLicenseRequest> command, CancellationToken cancellationToken = default);
    }
}
