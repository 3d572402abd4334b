/*
 * Copies each user's email onto the master client contact email of the accounts whose UserId
 * matches that user. Starting an orchestration reads the last successful run and seeds the new
 * input with a CheckOnOrAfter date. The process step then pages through users in ascending
 * last-modified order from that date and loads the accounts for each page's user ids in one query.
 * It sends a change-master-email command for each account whose email differs ignoring case.
 * Rewind and terminate go straight to the repository. The result reports counts, the newest
 * last-modified date seen, and whether the user reader stopped at its 1000-item limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Commands;
using Bratalor.Insights.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Commands
{
    public class Auth0EmailSyncOrchestrationCommandHandler : IAuth0EmailSyncOrchestrationCommandHandler
    {
        /// <summary>
        /// Creates, rewinds and terminates orchestrations, while the query handler below only reads
        /// past runs.
        /// </summary>
        private readonly IAuth0EmailSyncOrchestrationRepository auth0EmailSyncOrchestrationRepository;
        private readonly IAuth0EmailSyncOrchestrationQueryHandler auth0EmailSyncOrchestrationQueryHandler;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IClientCommandHandler clientCommandHandler;
        private readonly IUserReader userReader;
        private readonly IEmailer emailer;


        public Auth0EmailSyncOrchestrationCommandHandler(
            IAuth0EmailSyncOrchestrationRepository auth0EmailSyncOrchestrationRepository,
            IAuth0EmailSyncOrchestrationQueryHandler auth0EmailSyncOrchestrationQueryHandler,
            IAccountQueryHandler accountQueryHandler,
            IClientCommandHandler clientCommandHandler,
            IUserReader userReader,
            IEmailer emailer)
        {
            this.auth0EmailSyncOrchestrationRepository = auth0EmailSyncOrchestrationRepository;
            this.auth0EmailSyncOrchestrationQueryHandler = auth0EmailSyncOrchestrationQueryHandler;
            this.accountQueryHandler = accountQueryHandler;
            this.clientCommandHandler = clientCommandHandler;
            this.userReader = userReader;
            this.emailer = emailer;
        }


        /// <summary>Start a new orchestration,</summary>
        public async Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default)
        {
            // This is null when the last-successful query throws ObjectNotFoundException, and the
            // process step passes it unchanged into the user query's date filter.
            DateTime? lastCheckOnOrAfter = await GetCheckOnOrAfterAsync(cancellationToken).ConfigureAwait(false);

            var input = new Auth0EmailSyncOrchestrationInputModel
            {
                CheckOnOrAfter = lastCheckOnOrAfter,
            };

            return await auth0EmailSyncOrchestrationRepository.CreateAsync(input, cancellationToken).ConfigureAwait(false);
        }


        /// <summary>Rewinds an orchestration to overcome a system failure or bug.</summary>
        public async Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            // The identifier comes from the command and the reason from its request, with no
            // checks here.
            return await auth0EmailSyncOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }


        /// <summary>Terminates an orchestration.</summary>
        public async Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            return await auth0EmailSyncOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }


        /// <summary>
        /// A completed last run resumes from the last modified date recorded in its progress. Any
        /// other status reuses that run's own input date, so its range is scanned again. For
        /// example, progress ending at 10:05 makes the new run start at 10:05, and because the
        /// filter is on-or-after, users modified exactly at 10:05 are checked again.
        /// </summary>
        private async Task<DateTime?> GetCheckOnOrAfterAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                Auth0EmailSyncOrchestrationModel last = await auth0EmailSyncOrchestrationQueryHandler.HandleAsync(new Auth0EmailSyncOrchestrationGetLastSucessfulQuery(), cancellationToken).ConfigureAwait(false);
                if (last.Status == OrchestrationStatusEnum.Completed)
                {
                    // A null Progress gives null here rather than throwing.
                    return last.Progress?.LastCheckedLastModifiedDate;
                }

                return last.Input?.CheckOnOrAfter;
            }
            catch (ObjectNotFoundException)
            {
                return null;
            }
        }


        /// <summary>Process update of users linked to accounts that have not been updated since last time.</summary>
        public async Task<Auth0EmailSyncOrchestrationProcessResultModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<Auth0EmailSyncOrchestrationProcessRequest> command, CancellationToken cancellationToken = default)
        {
            // ProcessAsync fills this instance in place, so it holds whatever counts had
            // accumulated when ProcessAsync returned.
            var processResult = new Auth0EmailSyncOrchestrationProcessResultModel();

            Auth0EmailSyncOrchestrationInputModel input = command.Request.Input;

            await ProcessAsync(input, processResult, cancellationToken).ConfigureAwait(false);

            return processResult;
        }


        private async Task ProcessAsync(Auth0EmailSyncOrchestrationInputModel input, Auth0EmailSyncOrchestrationProcessResultModel processResult, CancellationToken cancellationToken = default)
        {
            var moreItems = true;
            string continuationToken = null;
            // Counts users across every page of this call, so the limit check below can tell
            // whether the reader's whole result was consumed.
            var queryCount = 0;
            // The date filter stays fixed for the whole loop, and only the continuation token
            // moves forward.
            DateTime? lastModifiedDateOnOrAfter = input.CheckOnOrAfter;

            while (moreItems)
            {
                var query = new UserGetAllQuery()
                {
                    LastModifiedDateOnOrAfter = lastModifiedDateOnOrAfter,
                    Sort = UserSortPropertyEnum.LastModifiedDate,
                    SortAscending = true,
                    PageParameters = new PageParametersModel()
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100,
                    },
                };

                PagedResult<UserModel> result = await userReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                // An empty page skips all counting but still reaches the token check below.
                if (result != null && result.Items.Any())
                {
                    processResult.UsersChecked += result.Items.Count();
                    queryCount += result.Items.Count();
                    // The sort is ascending, so this is overwritten on every page and ends as the
                    // newest last-modified date processed.
                    processResult.LastCheckedLastModifiedDate = result.Items.Last().AggregateInfo.LastModifiedDate;

                    // One account query covers all users on the page instead of one query per
                    // user.
                    IEnumerable<AccountModel> accounts = await GetAllMatchingAccountsAsync(result.Items.Select(i => i.Id), cancellationToken).ConfigureAwait(false);

                    if (accounts != null && accounts.Any())
                    {
                        foreach (UserModel user in result.Items)
                        {
                            // Accounts are matched back to each user by UserId, and a user with no
                            // accounts gets an empty list and contributes zero changes.
                            List<AccountModel> userAccounts = accounts.Where(a => a.UserId == user.Id).ToList();
                            int changes = await ProcessUserAsync(user, userAccounts, cancellationToken).ConfigureAwait(false);

                            processResult.AccountsUpdated += changes;
                        }
                    }
                }

                // A missing token means no further page. With 950 users in total the loop simply
                // ends. With ten pages of 100 (1000 users) the reader is taken to have hit its
                // limit, so IsMoreUserAccounts is set.
                if (result.ContinuationToken == null)
                {
                    if (queryCount < 1000) // Max paging count in GetAll
                    {
                        break;
                    }

                    processResult.IsMoreUserAccounts = true;
                    break;
                }

                // A non-null token fetches the next page with the same date filter.
                continuationToken = result.ContinuationToken;
            }
        }


        /// <summary>Process accounts for a user.</summary>
        private async Task<int> ProcessUserAsync(UserModel user, IEnumerable<AccountModel> accounts, CancellationToken cancellationToken = default)
        {
            if (user == null)
            {
                throw new ArgumentNullException();
            }

            if (accounts == null || !accounts.Any()) // Nothing to do
            {
                return 0;
            }

            var accountsUpdated = 0;

            foreach (AccountModel account in accounts)
            {
                if (user.Email.ToLowerInvariant() != account.MasterClientInfo?.ContactInfo?.Email?.ToLowerInvariant())
                {
                    var clientCommandId = new ClientIdentifier(account.Id, "1");
                    // The email is sent lower-cased, the same form the comparison above uses.
                    await clientCommandHandler.HandleAsync(new ClientCommand<ClientChangeMasterEmailRequest>(clientCommandId, new ClientChangeMasterEmailRequest
                    {
                        Email = user.Email.ToLowerInvariant(),
                    }, null), cancellationToken).ConfigureAwait(false);

                    // The count rises only after the command completes. If the command throws, the
                    // exception propagates out of the whole process loop.
                    accountsUpdated++;
                }
            }

            return accountsUpdated;
        }


        /// <summary>Get all matching accounts. Can span multiple continuation.</summary>
        private async Task<IEnumerable<AccountModel>> GetAllMatchingAccountsAsync(IEnumerable<string> userIds, CancellationToken cancellationToken = default)
        {
            if (userIds == null || !userIds.Any())
            {
                return null;
            }

            var query = new AccountGetAllQuery
            {
                Paged = false,
                UserIds = userIds,
            };

            IEnumerable<AccountModel> accounts = (await accountQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false)).Items;
            return accounts;
        }
    }
}
