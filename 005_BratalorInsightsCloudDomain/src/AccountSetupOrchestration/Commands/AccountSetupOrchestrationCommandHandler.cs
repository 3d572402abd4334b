/*
 * Starts, rewinds and terminates account setup orchestrations, and processes batches of account
 * ids so that each found account has an account metric. The create handler works out the run's
 * cutoff from the most recent sequential orchestration before handing the input to the repository;
 * rewind and terminate pass the identifier and reason straight through. A batch loads the
 * accounts, pages through their existing metrics into a dictionary keyed by account id, and then
 * issues an add-or-change metric command for each account without one. The shared batch result
 * model collects the number of metrics created across all accounts in the batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.Account.Commands;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Models;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Queries;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Commands
{
    /// <summary>
    /// Orchestration command handler for AccountSetup
    /// </summary>
    /// <seealso cref="IAccountSetupOrchestrationCommandHandler" />
    public class AccountSetupOrchestrationCommandHandler : IAccountSetupOrchestrationCommandHandler
    {
        /// <summary>
        /// Persists orchestrations; used for create, rewind and terminate.
        /// </summary>
        private readonly IAccountSetupOrchestrationRepository accountSetupOrchestrationRepository;
        /// <summary>
        /// Supplies the last sequential orchestration, which the cutoff calculation reads.
        /// </summary>
        private readonly IAccountSetupOrchestrationQueryHandler accountSetupOrchestrationQueryHandler;
        private readonly IAccountCommandHandler accountCommandHandler;
        private readonly IAccountQueryHandler accountQueryHandler;
        /// <summary>
        /// Creates a metric for each account in a batch that lacks one.
        /// </summary>
        private readonly IAccountMetricCommandHandler accountMetricCommandHandler;
        /// <summary>
        /// Read in pages to find which accounts already have metrics.
        /// </summary>
        private readonly IAccountMetricQueryHandler accountMetricQueryHandler;

        /// <summary>
        /// Account Setup Command Handler
        /// </summary>
        /// <param name="accountSetupOrchestrationRepository"></param>
        public AccountSetupOrchestrationCommandHandler(IAccountSetupOrchestrationRepository accountSetupOrchestrationRepository, IAccountSetupOrchestrationQueryHandler accountSetupOrchestrationQueryHandler, IAccountCommandHandler accountCommandHandler, IAccountQueryHandler accountQueryHandler, IAccountMetricCommandHandler accountMetricCommandHandler, IAccountMetricQueryHandler accountMetricQueryHandler)
        {
            this.accountSetupOrchestrationRepository = accountSetupOrchestrationRepository;
            this.accountSetupOrchestrationQueryHandler = accountSetupOrchestrationQueryHandler;
            this.accountCommandHandler = accountCommandHandler;
            this.accountQueryHandler = accountQueryHandler;
            this.accountMetricCommandHandler = accountMetricCommandHandler;
            this.accountMetricQueryHandler = accountMetricQueryHandler;
        }

        /// <summary>
        /// Handles the AccountSetupcreate command asynchronously.
        /// </summary>
        /// <param name="command">The AccountSetupcreate command.</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns></returns>
        public async Task<AccountSetupOrchestrationModel> HandleAsync(AccountSetupOrchestrationCommand<OrchestrationCreateRequest<AccountSetupOrchestrationCreateInputModel>> command, System.Threading.CancellationToken cancellationToken = default)
        {
            // Stays null for a full scan, or when no earlier orchestration exists.
            DateTime? cutoff = null;
            if (command.Request.Input == null)
            {
                // A missing input is replaced with a new default model, so FullScan then takes
                // that model's default value.
                command.Request.Input = new AccountSetupOrchestrationCreateInputModel();
            }

            if (!command.Request.Input.FullScan)
            {
                // Only an incremental run looks up the previous orchestration to choose its
                // cutoff.
                cutoff = await GetCutoffForNextRunAsync(cancellationToken).ConfigureAwait(false);
            }

            // Create
            var model = new AccountSetupOrchestrationInputModel
            {
                Cutoff = cutoff
            };

            // Only the cutoff is carried into the stored input.
            return await accountSetupOrchestrationRepository.CreateAsync(model, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Handles the AccountSetup orchestration rewind command asynchronously.
        /// </summary>
        /// <param name="command">The AccountSetup orchestration rewind command.</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns></returns>
        public async Task<AccountSetupOrchestrationModel> HandleAsync(AccountSetupOrchestrationCommand<OrchestrationRewindRequest> command, System.Threading.CancellationToken cancellationToken = default)
            => await accountSetupOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// Handles the AccountSetup orchestration terminate command asynchronously.
        /// </summary>
        /// <param name="command">The AccountSetup orchestration terminate command.</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns></returns>
        public async Task<AccountSetupOrchestrationModel> HandleAsync(AccountSetupOrchestrationCommand<OrchestrationTerminateRequest> command, System.Threading.CancellationToken cancellationToken = default)
            => await accountSetupOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// Takes the cutoff from the most recent orchestration: an unfinished one hands on its own
        /// cutoff, so a retry covers the same window, while a completed one yields its run date
        /// moved back by a margin.
        /// </summary>
        private async Task<DateTime?> GetCutoffForNextRunAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                var lastAccountSetupOrchestration = await accountSetupOrchestrationQueryHandler.HandleAsync(new Orchestration.Queries.OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false);
                if (lastAccountSetupOrchestration.Status != OrchestrationStatusEnum.Completed)
                {
                    // May be null when that earlier run was itself a full scan or had no input.
                    return lastAccountSetupOrchestration.Input?.Cutoff;
                }

                // Subtracts 30 minutes so consecutive runs overlap; a run dated 10:00 gives a
                // cutoff of 09:30.
                return lastAccountSetupOrchestration.Progress.RunDate.AddMinutes(-30);
            }
            catch (ObjectNotFoundException)
            {
                // With no earlier orchestration there is nothing to start from, so the run has no
                // cutoff.
                return null;
            }
        }

        /// <summary>
        /// Handles the AccountSetup orchestration process batch command asynchronously.
        /// </summary>
        /// <param name="command">The AccountSetup orchestration process batch command.</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns></returns>
        public async Task<AccountSetupBatchResultModel> HandleAsync(AccountSetupOrchestrationCommand<AccountSetupOrchestrationProcessBatchRequest> command, System.Threading.CancellationToken cancellationToken = default)
        {
            var batchresult = new AccountSetupBatchResultModel();
            // A null or empty list returns the fresh result at once, without any query or command.
            if (command.Request.AccountIds == null || !command.Request.AccountIds.Any())
            {
                return batchresult;
            }

            // Ids with no matching account drop out here and are never processed.
            var accounts = await GetAccountsAsync(command.Request.AccountIds).ConfigureAwait(false);
            // All requested ids are queried for metrics in one paged sweep, not one query per
            // account.
            var accountsMetricDictionary = await GetAccountMetricsDictionaryAsync(command.Request.AccountIds.ToList(), cancellationToken).ConfigureAwait(false);

            // Accounts are handled one after another, each awaited before the next, and all of
            // them update the same result object.
            foreach (var account in accounts)
            {
                // A null metric marks an account that still needs one.
                var accountCredit = accountsMetricDictionary.ContainsKey(account.Id) ? accountsMetricDictionary[account.Id] : null;
                await ProcessAccountAsync(account, batchresult, accountCredit, cancellationToken).ConfigureAwait(false);
            }

            return batchresult;
        }

        /// <summary>
        /// Fetches every matching account in one unpaged query and returns an empty list when the
        /// result has no items.
        /// </summary>
        private async Task<IEnumerable<AccountModel>> GetAccountsAsync(IEnumerable<string> accountIds)
        {
            var result = await accountQueryHandler.HandleAsync(
                new AccountGetAllQuery
                {
                    Paged = false,
                    Ids = accountIds
                }).ConfigureAwait(false);

            return result.Items?.ToList() ?? new List<AccountModel>();
        }

        /// <summary>
        /// Does nothing for an account that already has a metric; otherwise creates one with an
        /// empty add-or-change request and counts it.
        /// </summary>
        private async Task ProcessAccountAsync(AccountModel account, AccountSetupBatchResultModel batchResult, AccountMetricModel accountMetric, System.Threading.CancellationToken cancellationToken)
        {
            if (accountMetric == null)
            {
                await accountMetricCommandHandler.HandleAsync(
                    new AccountMetricCommand<AccountMetricAddOrChangeRequest>(
                        new AccountMetric.Commands.AccountMetricIdentifier(account.Id),
                        new AccountMetricAddOrChangeRequest()), cancellationToken).ConfigureAwait(false);
                // The counter covers only metrics created in this batch; existing ones are not
                // counted.
                batchResult.AccountMetricsCreated += 1;
            }
        }

        /// <summary>
        /// Gathers all metrics for the given ids across every page, keyed by metric id, which the
        /// batch matches against account ids.
        /// </summary>
        private async Task<Dictionary<string, AccountMetricModel>> GetAccountMetricsDictionaryAsync(
            List<string> ids, System.Threading.CancellationToken cancellationToken = default)
        {
            var dictionary = new Dictionary<string, AccountMetricModel>();
            // Null asks for the first page; each later request sends the token from the previous
            // response.
            string continuationToken = null;
            do
            {
                // Pages hold at most 100 items; 240 stored metrics arrive as pages of 100, 100 and
                // 40.
                var result = await accountMetricQueryHandler.HandleAsync(
                    new AccountMetric.Queries.AccountMetricGetAllQuery
                    {
                        Ids = ids,
                        PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                        {
                            MaxItemCount = 100,
                            ContinuationToken = continuationToken
                        }
                    }, cancellationToken).ConfigureAwait(false);
                if (result != null && result.Items.Any())
                {
                    foreach (var item in result.Items)
                    {
                        // Indexer assignment, so a repeated id replaces the earlier entry instead
                        // of throwing.
                        dictionary[item.Id] = item;
                    }
                }
                // A null result or a missing token ends the loop after the current page.
                continuationToken = result?.ContinuationToken;
            } while (continuationToken != null);

            // Ids without a stored metric have no key, and their accounts get a metric created.
            return dictionary;
        }
    }
}
