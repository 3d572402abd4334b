/*
 * Runs orchestration lifecycle commands and processes batches of account metrics. Create, rewind
 * and terminate commands go straight to the orchestration repository, which returns the resulting
 * orchestration model. A batch command loads the metrics for the given ids through the metric
 * query handler, then walks them one at a time. Each metric is counted, skipped if it was
 * refreshed within the last hour, and otherwise sent as an add-or-change command to the metric
 * command handler. The counts collect in one result model that the loop and the per-metric step
 * share, and that model is returned at the end.
 */
namespace Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bratalor.Insights.Cloud.Domain.Account.Queries;
    using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands;
    using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.AccountMetric.Models;
    using Bratalor.Insights.Cloud.Domain.AccountMetric.Queries;
    using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Models;
    using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;

    /// <summary>
    /// Defines the <see cref="AccountMetricOrchestrationCommandHandler" />.
    /// </summary>
    public class AccountMetricOrchestrationCommandHandler : IAccountMetricOrchestrationCommandHandler
    {
        /// <summary>
        /// Serves the create, rewind and terminate overloads; each returns the repository's
        /// orchestration model unchanged.
        /// </summary>
        private readonly IAccountMetricOrchestrationRepository accountMetricOrchestrationRepository;

        private readonly IAccountQueryHandler accountQueryHandler;
        /// <summary>
        /// Loads the metrics named in a batch request.
        /// </summary>
        private readonly IAccountMetricQueryHandler accountMetricQueryHandler;

        /// <summary>
        /// Receives one add-or-change command for each metric that is not skipped.
        /// </summary>
        private readonly IAccountMetricCommandHandler accountMetricCommandHandler;

        /// <summary>
        /// Defines the Constructor.
        /// </summary>
        /// <param name="accountMetricOrchestrationRepository">The <see cref="IAccountMetricOrchestrationRepository"/>.</param>
        /// <param name="accountQueryHandler">The <see cref="IAccountQueryHandler"/>.</param>
        /// <param name="accountMetricQueryHandler">The <see cref="IAccountMetricQueryHandler"/>.</param>
        /// <param name="accountMetricCommandHandler">The <see cref="IAccountMetricCommandHandler"/>.</param>
        public AccountMetricOrchestrationCommandHandler(
            IAccountMetricOrchestrationRepository accountMetricOrchestrationRepository,
            IAccountQueryHandler accountQueryHandler,
            IAccountMetricQueryHandler accountMetricQueryHandler,
            IAccountMetricCommandHandler accountMetricCommandHandler)
        {
            this.accountMetricOrchestrationRepository = accountMetricOrchestrationRepository;
            this.accountQueryHandler = accountQueryHandler;
            this.accountMetricQueryHandler = accountMetricQueryHandler;
            this.accountMetricCommandHandler = accountMetricCommandHandler;
        }

        /// <summary>
        /// The HandleAsync.
        /// </summary>
        /// <param name="command">The <see cref="AccountMetricOrchestrationCommand{T}"/>.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/>.</param>
        /// <returns>The <see cref="Task"/> containing the <see cref="AccountMetricOrchestrationModel"/>.</returns>
        public async Task<AccountMetricOrchestrationModel> HandleAsync(AccountMetricOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            // This request type carries no input, so null is passed as the orchestration input.
            return await this.accountMetricOrchestrationRepository.CreateAsync(null, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The HandleAsync.
        /// </summary>
        /// <param name="command">The <see cref="AccountMetricOrchestrationCommand{T}"/>.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/>.</param>
        /// <returns>The <see cref="Task"/> containing the <see cref="AccountMetricOrchestrationModel"/>.</returns>
        public async Task<AccountMetricOrchestrationModel> HandleAsync(AccountMetricOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The reason from the request is passed on together with the identifier, which holds
            // the id and may hold an eTag.
            return await this.accountMetricOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The HandleAsync.
        /// </summary>
        /// <param name="command">The <see cref="AccountMetricOrchestrationCommand{T}"/>.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/>.</param>
        /// <returns>The <see cref="Task"/> containing the <see cref="AccountMetricOrchestrationModel"/>.</returns>
        public async Task<AccountMetricOrchestrationModel> HandleAsync(AccountMetricOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await this.accountMetricOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The HandleAsync.
        /// </summary>
        /// <param name="command">The <see cref="AccountMetricOrchestrationCommand{T}"/>.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/>.</param>
        /// <returns>The <see cref="Task"/> containing the <see cref="AccountMetricBatchResultModel"/>.</returns>
        public async Task<AccountMetricBatchResultModel> HandleAsync(AccountMetricOrchestrationCommand<AccountMetricOrchestrationProcessBatchRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            // All three counts start at zero, so a null or empty id list returns 0/0/0 without
            // running any query.
            var result = new AccountMetricBatchResultModel();

            if (command.Request.AccountMetricIds == null || command.Request.AccountMetricIds.Any() == false)
            {
                return result;
            }

            // Total counts the metrics this query returns, not the ids that were requested.
            var accountMetrics = await this.GetAccountMetricsAsync(command.Request.AccountMetricIds)
                .ConfigureAwait(false);

            foreach (var accountMetric in accountMetrics)
            {
                // Total is counted before processing, so it covers both skipped and updated
                // metrics. After a full run, Total equals Updated plus Skipped.
                result.Total++;

                // Each call is awaited inside the loop, so metrics are handled one after another.
                // An exception from the command handler ends the batch and propagates, and the
                // partial counts are not returned.
                await this.ProcessAccountMetricAsync(accountMetric, result, cancellationToken)
                    .ConfigureAwait(false);
            }

            return result;
        }

        private async Task<IEnumerable<AccountMetricModel>> GetAccountMetricsAsync(IEnumerable<string> accountIds)
        {
            var query = new AccountMetricGetAllQuery
            {
                Ids = accountIds,
            };

            var result = await this.accountMetricQueryHandler.HandleAsync(query)
                .ConfigureAwait(false);

            // A null Items collection becomes an empty list, so the loop runs zero times instead
            // of throwing.
            return result.Items?.ToList() ?? new List<AccountMetricModel>();
        }

        /// <summary>
        /// Updates the shared batch result in place rather than returning a value.
        /// </summary>
        private async Task ProcessAccountMetricAsync(AccountMetricModel accountMetric, AccountMetricBatchResultModel batchResult, CancellationToken cancellationToken)
        {
            // If the last sync took place less than an hour ago, skip
            if (accountMetric != null && accountMetric.AsOf > System.DateTime.UtcNow.AddHours(-1))
            {
                // With the clock at 11:00 UTC, the cutoff is 10:00. A metric whose AsOf is 10:30
                // is newer than the cutoff and is skipped, while one at 09:45 is updated. AsOf is
                // compared against UtcNow, so it must be stored in UTC for the one-hour window to
                // hold.
                batchResult.Skipped++;
                return;
            }

            // Call the AccountMetric
            var command = new AccountMetricCommand<AccountMetricAddOrChangeRequest>(
                new AccountMetricIdentifier(accountMetric.Id),
                new AccountMetricAddOrChangeRequest());

            // The add-or-change request is built with no values set here, so only the identifier
            // tells the handler which metric to refresh.
            await this.accountMetricCommandHandler.HandleAsync(command, cancellationToken)
                .ConfigureAwait(false);

            // Updated is incremented only after the command handler finishes without throwing.
            batchResult.Updated++;
        }
    }
}
