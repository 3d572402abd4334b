/*
 * Drives runs that recompute account metrics. Creating, terminating and rewinding a run go
 * straight to the orchestration repository. Each batch step lists up to 100 metrics through the
 * metric query handler and sends one update command per metric. The batch result reports how many
 * updates were sent and the continuation token, and HasMore tells the caller whether to run
 * another batch.
 */
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Queries;
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Commands
{
    /// <summary>
    /// Recomputes account metrics in batches: the dirty ones, or every one when IncludeClean is set.
    /// </summary>
    public class AccountMetricOrchestrationCommandHandler : IAccountMetricOrchestrationCommandHandler
    {
        /// <summary>
        /// Largest number of metrics read and updated in one batch.
        /// </summary>
        private const int BatchSize = 100;
        private readonly IAccountMetricOrchestrationRepository accountMetricOrchestrationRepository;
        private readonly IAccountMetricQueryHandler accountMetricQueryHandler;
        private readonly IAccountMetricCommandHandler accountMetricCommandHandler;

        public AccountMetricOrchestrationCommandHandler(IAccountMetricOrchestrationRepository accountMetricOrchestrationRepository,
            IAccountMetricQueryHandler accountMetricQueryHandler, IAccountMetricCommandHandler accountMetricCommandHandler)
        {
            this.accountMetricOrchestrationRepository = accountMetricOrchestrationRepository;
            this.accountMetricQueryHandler = accountMetricQueryHandler;
            this.accountMetricCommandHandler = accountMetricCommandHandler;
        }

        public async Task<AccountMetricOrchestrationModel> HandleAsync(AccountMetricOrchestrationCommand<OrchestrationCreateRequest<AccountMetricOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
        {
            // A missing input means only dirty metrics, because IncludeClean defaults to false.
            return await accountMetricOrchestrationRepository.CreateAsync(command.Request?.Input ?? new AccountMetricOrchestrationCreateInputModel(), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Updates one page of metrics. Dirty-only runs always read the first page, because an
        /// update clears the flag and takes the metric out of the filter; full runs page on with
        /// the continuation token.
        /// </summary>
        public async Task<AccountMetricOrchestrationBatchResultModel> HandleAsync(AccountMetricOrchestrationCommand<AccountMetricOrchestrationProcessBatchRequest> command, CancellationToken cancellationToken = default)
        {
            // A null request or input counts as false; for example, Request == null gives
            // includeClean false and a dirty-only batch.
            var includeClean = command.Request?.Input?.IncludeClean == true;
            // Full runs pass Dirty as null and dirty-only runs pass true, and only full runs
            // forward the caller's continuation token.
            var page = await accountMetricQueryHandler.HandleAsync(new AccountMetricGetAllQuery
            {
                Dirty = includeClean ? null : true,
                PageParameters = new PageParametersModel
                {
                    ContinuationToken = includeClean ? command.Request?.ContinuationToken : null,
                    MaxItemCount = BatchSize
                }
            }, cancellationToken).ConfigureAwait(false);

            var result = new AccountMetricOrchestrationBatchResultModel();
            // A page with null Items is treated as empty, giving Updated = 0.
            foreach (var metric in page.Items ?? Enumerable.Empty<AccountMetric.Models.AccountMetricModel>())
            {
                // Updates run one after another, each awaited before the next; an exception stops
                // the batch and propagates, and the count so far is not returned.
                await accountMetricCommandHandler.HandleAsync(new AccountMetricCommand<AccountMetricUpdateRequest>(new AccountMetricIdentifier { Id = metric.Id }, new AccountMetricUpdateRequest()), cancellationToken).ConfigureAwait(false);
                result.Updated++;
            }

            // A full run over 250 metrics reads pages of at most 100, so it takes at least three
            // batches, and HasMore stays true until the reader gives no continuation token.
            result.ContinuationToken = page.ContinuationToken;
            // In a dirty-only run the token is not used for the next read, but it still sets
            // HasMore.
            result.HasMore = page.ContinuationToken != null;
            return result;
        }

        public async Task<AccountMetricOrchestrationModel> HandleAsync(AccountMetricOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            // Hands the run's identifier and the given reason to the repository and returns the
            // model it gives back.
            return await accountMetricOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        public async Task<AccountMetricOrchestrationModel> HandleAsync(AccountMetricOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            // Works like terminate, but rewinds the run instead.
            return await accountMetricOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }
    }
}
