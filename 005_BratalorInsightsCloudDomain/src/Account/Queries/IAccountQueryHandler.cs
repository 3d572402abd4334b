/*
 * Declares the read side for accounts, with one HandleAsync overload per query type, resolved at
 * compile time from the query the caller builds. Results range from single models and summaries to
 * paged lists, plain sequences, event histories, and an Excel file as raw bytes. The by-id,
 * get-all, all-ids and login-entry queries use the same query types and return types as
 * IAccountReader and IAccountLoginReader. Changing one of those shared signatures therefore has to
 * be matched on both sides.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public interface IAccountQueryHandler
    {
        Task<AccountModel> HandleAsync(AccountGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<AccountSummaryModel> HandleAsync(AccountGetSummaryQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Looking up a remote account returns a summary model rather than a full AccountModel.
        /// </summary>
        Task<AccountSummaryModel> HandleAsync(AccountGetRemoteAccountQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<AccountModel>> HandleAsync(AccountGetAllQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns ids only, paged, so a caller can walk every account without loading full models.
        /// </summary>
        Task<PagedResult<string>> HandleAsync(AccountGetAllIdsQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AccountModel>> HandleAsync(AccountGetRemoteChildAccountsQuery query,
            CancellationToken cancellationToken = default);

        Task<AccountProfileWithDetailsModel> HandleAsync(AccountGetProfileWithDetailsQuery query,
            CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountGetByUserIdQuery query,
            CancellationToken cancellationToken = default);

        Task<AccountModel> HandleAsync(AccountGetByReferralCodeQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Two event-history queries are declared here. The plain one yields pages of
        /// AggregateEventModel, and the WithDetails one below yields pages of
        /// AggregateEventWithDetailsModel.
        /// </summary>
        Task<PagedResult<AggregateEventModel>> HandleAsync(
            AccountGetAllEventsQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(
            AccountGetAllEventsWithDetailsQuery query,
            CancellationToken cancellationToken = default);

        Task<AccountSettingsDetailsModel> HandleAsync(AccountGetSettingsWithDetailsQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns the file as a byte array, the same shape that IAccountExcelWriter.GetFileAsBytes
        /// produces.
        /// </summary>
        Task<byte[]> HandleAsync(AccountGetExcelFileQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<AccountLoginEntryModel>> HandleAsync(AccountGetAllAccountLoginQuery query,
            CancellationToken cancellationToken = default);

        Task<AccountWithRemoteAccountsDetailsModel> HandleAsync(AccountGetWithRemoteAccountsDetailsQuery query,
            CancellationToken cancellationToken = default);

        Task<AccountReferralInfoModel> HandleAsync(AccountGetReferralInfoWithReferralCodeQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// This overload and the available-programs one return plain sequences, not PagedResult, so
        /// all items arrive in one result.
        /// </summary>
        Task<IEnumerable<AccountSummaryModel>> HandleAsync(AccountGetProReferredByOptionsQuery query,
            CancellationToken cancellationToken = default);

        Task<AccountCompassProUpgradeDistributorsModel> HandleAsync(AccountGetCompassProUpgradeDistributorsQuery query,
            CancellationToken cancellationToken = default);

        Task<IEnumerable<AccountAvailableProgramModel>> HandleAsync(AccountGetAvailableProgramsQuery query,
            CancellationToken cancellationToken = default);
    }
}
