/*
 * Query contract for accounts, with one overload per query type. It covers single accounts by id,
 * user, customer or subscription id; paged lists of full models or summaries; a detailed view; a
 * remote sign-up token and URL; and the account's aggregate event history. Every member except the
 * token query is asynchronous and cancellable.
 */
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Lucid.Cloud.Domain.Account.Queries
{
    public interface IAccountQueryHandler
    {
        /// <summary>
        /// The only synchronous member: it takes no cancellation token and returns the token model
        /// directly.
        /// </summary>
        AccountRemoteSignUpAuthorizationTokenModel Handle(AccountGetRemoteSignUpAuthorizationTokenQuery query);

        Task<AccountRemoteSignUpUrlModel> HandleAsync(AccountGetRemoteSignUpUrlQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AccountSummaryModel>> HandleAsync(AccountGetAllSummariesQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AccountModel>> HandleAsync(AccountGetAllQuery query, CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<AccountSummaryModel> HandleAsync(AccountGetSummaryByIdQuery query, CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountGetByUserIdQuery query, CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountGetByCustomerIdQuery query, CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountGetBySubscriptionIdQuery query, CancellationToken cancellationToken = default);

        Task<AccountWithDetailsModel> HandleAsync(AccountGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Event history comes back paged, either as plain AggregateEventModel entries or, through
        /// the details query below, as AggregateEventWithDetailsModel entries.
        /// </summary>
        Task<PagedResult<AggregateEventModel>> HandleAsync(AccountGetAllEventsQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(AccountGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
    }
}
