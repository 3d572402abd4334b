/*
 * Declares one HandleAsync overload per Lucid account call, and the argument type picks the
 * overload. Id and user-id lookups and the three account commands return an AccountModel, while
 * the remote sign-up query returns its own model.
 */
using Bratalor.Lucid.Cloud.Domain.Account.Commands;
using Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Queries;

namespace Bratalor.Lucid.WebClient.Domain.Account
{
    /// <summary>
    /// The Lucid account calls that Central makes.
    /// </summary>
    public interface IAccountWebClient
    {
        Task<AccountModel> HandleAsync(AccountGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountGetByUserIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// This lookup returns a sign-up URL model, not an account.
        /// </summary>
        Task<AccountRemoteSignUpUrlModel> HandleAsync(AccountGetRemoteSignUpUrlQuery query, CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountCommand<AccountCreateRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// The customer change and the license change share AccountCommand and differ only by
        /// request type.
        /// </summary>
        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeCustomerRequest> command, CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountCommand<AccountChangeLicenseRequest> command, CancellationToken cancellationToken = default);
    }
}
