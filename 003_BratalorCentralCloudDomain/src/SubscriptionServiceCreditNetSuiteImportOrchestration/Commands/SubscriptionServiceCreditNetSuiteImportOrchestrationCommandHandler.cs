/*
 * The create handler fills a missing id list with an empty one and, unless Full is set, seeds
 * CheckOnOrAfter from the previous run, while the rewind and terminate handlers pass straight to
 * the repository. A processing pass then imports the named subscriptions, or pages through
 * subscriptions in ascending last-modified order, and tallies each subscription as completed,
 * error or skipped on its result. GetCheckOnOrAfterAsync reads LastCheckedLastModifiedDate from
 * the last run's Progress, falling back to that run's input, so each incremental run starts where
 * the one before stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Queries;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Queries;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Commands
{
    /// <summary>
    /// Imports the service credits of subscriptions into NetSuite: the subscriptions named in the input, or else every
    /// subscription modified on or after the last run's watermark (all of them on a full run), each through its
    /// service credit import (added when missing, rerun otherwise).
    /// </summary>
    public class SubscriptionServiceCreditNetSuiteImportOrchestrationCommandHandler : ISubscriptionServiceCreditNetSuiteImportOrchestrationCommandHandler
    {
        private readonly ISubscriptionServiceCreditNetSuiteImportOrchestrationRepository orchestrationRepository;
        private readonly ISubscriptionServiceCreditNetSuiteImportOrchestrationQueryHandler orchestrationQueryHandler;
        private readonly ISubscriptionServiceCreditNetSuiteImportCommandHandler importCommandHandler;
        private readonly ISubscriptionServiceCreditNetSuiteImportQueryHandler importQueryHandler;
        private readonly ISubscriptionQueryHandler subscriptionQueryHandler;

        public SubscriptionServiceCreditNetSuiteImportOrchestrationCommandHandler(ISubscriptionServiceCreditNetSuiteImportOrchestrationRepository orchestrationRepository,
            ISubscriptionServiceCreditNetSuiteImportOrchestrationQueryHandler orchestrationQueryHandler,
            ISubscriptionServiceCreditNetSuiteImportCommandHandler importCommandHandler,
            ISubscriptionServiceCreditNetSuiteImportQueryHandler importQueryHandler,
            ISubscriptionQueryHandler subscriptionQueryHandler)
        {
            this.orchestrationRepository = orchestrationRepository;
            this.orchestrationQueryHandler = orchestrationQueryHandler;
            this.importCommandHandler = importCommandHandler;
            this.importQueryHandler = importQueryHandler;
            this.subscriptionQueryHandler = subscriptionQueryHandler;
        }

        public async Task<SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportOrchestrationCommand<OrchestrationCreateRequest<SubscriptionServiceCreditNetSuiteImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
        {
            // A null Request also gives null through ?., so both cases throw, and nameof yields
            // just "Input".
            var input = command.Request?.Input ?? throw new ArgumentNullException(nameof(command.Request.Input));
            // The conditional evaluates only one branch, so the previous run is looked up only
            // when Full is false, and a Full run stores a null CheckOnOrAfter.
            return await orchestrationRepository.CreateAsync(new SubscriptionServiceCreditNetSuiteImportOrchestrationInputModel
            {
                SubscriptionIdsToImport = input.SubscriptionIdsToImport ?? new List<string>(),
                CheckOnOrAfter = input.Full ? null : await GetCheckOnOrAfterAsync(cancellationToken).ConfigureAwait(false)
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The rewind handler passes the identifier and reason to the repository with no logic of
        /// its own, and so does the terminate handler below.
        /// </summary>
        public async Task<SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default) =>
            await orchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);

        public async Task<SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default) =>
            await orchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);

        public async Task<SubscriptionServiceCreditNetSuiteImportOrchestrationProcessResultModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportOrchestrationCommand<SubscriptionServiceCreditNetSuiteImportOrchestrationProcessRequest> command, CancellationToken cancellationToken = default)
        {
            var input = command.Request?.Input ?? throw new ArgumentNullException(nameof(command.Request.Input));
            // The result starts with the input's watermark and id list, so a pass that finds no
            // subscriptions returns the watermark unchanged.
            var result = new SubscriptionServiceCreditNetSuiteImportOrchestrationProcessResultModel { LastCheckedLastModifiedDate = input.CheckOnOrAfter, SubscriptionIdsToImport = input.SubscriptionIdsToImport };

            // Named subscriptions are imported as they are; the watermark is left where it was.
            if (input.SubscriptionIdsToImport?.Any() == true)
            {
                // Distinct imports a repeated id once: with ids [a, b, a], a is imported and then
                // b.
                foreach (var id in input.SubscriptionIdsToImport.Distinct())
                {
                    await ImportAsync(id, result, cancellationToken).ConfigureAwait(false);
                }

                return result;
            }

            // The loop ends only when a page comes back with a null continuation token.
            string continuationToken = null;
            do
            {
                // The watermark is passed as ModifiedOnOrAfter, and the ascending sort lets the
                // running maximum below track how far the pass has got, 100 subscriptions per
                // page.
                var page = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetAllQuery
                {
                    ModifiedOnOrAfter = input.CheckOnOrAfter,
                    Sort = SubscriptionSortEnum.LastModifiedDate,
                    SortDirection = SortDirectionEnum.Asc,
                    PageParameters = new PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 100 }
                }, cancellationToken).ConfigureAwait(false);
                // A page with null Items is treated as empty.
                foreach (var subscription in page.Items ?? Enumerable.Empty<SubscriptionModel>())
                {
                    await ImportAsync(subscription.Id, result, cancellationToken).ConfigureAwait(false);
                    // The watermark is raised after each import, whatever its outcome. From 10:00,
                    // subscriptions modified at 10:00 and then 10:05 leave it at 10:05, and the
                    // next run reads again from 10:05 inclusive. A null LastModifiedDate makes the
                    // lifted > false, so it changes nothing unless the watermark is still null.
                    if (result.LastCheckedLastModifiedDate == null || subscription.AggregateInfo?.LastModifiedDate > result.LastCheckedLastModifiedDate)
                    {
                        result.LastCheckedLastModifiedDate = subscription.AggregateInfo?.LastModifiedDate;
                    }
                }

                continuationToken = page.ContinuationToken;
            }
            while (continuationToken != null);

            return result;
        }

        /// <summary>The next incremental run starts from the last run's watermark; with no earlier run, from the beginning.</summary>
        private async Task<DateTime?> GetCheckOnOrAfterAsync(CancellationToken cancellationToken)
        {
            // Only ObjectNotFoundException maps to null, so the first run reads from the
            // beginning, and any other exception propagates out of the create handler.
            try
            {
                var last = await orchestrationQueryHandler.HandleAsync(new OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false);
                // If the last run recorded no progress watermark, its own starting point is
                // reused, so the value falls back to null only when both are null.
                return last.Progress?.LastCheckedLastModifiedDate ?? last.Input?.CheckOnOrAfter;
            }
            catch (ObjectNotFoundException)
            {
                return null;
            }
        }

        /// <summary>Adds the subscription's import or reruns it; a running (locked) or concurrently changed import is skipped.</summary>
        private async Task ImportAsync(string subscriptionId, SubscriptionServiceCreditNetSuiteImportOrchestrationProcessResultModel result, CancellationToken cancellationToken)
        {
            // The import is looked up under the subscription's id, and a missing one becomes null,
            // which selects Add below.
            SubscriptionServiceCreditNetSuiteImportModel import;
            try
            {
                import = await importQueryHandler.HandleAsync(new SubscriptionServiceCreditNetSuiteImportGetByIdQuery { Id = subscriptionId }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                import = null;
            }

            // Both conditions must hold, so a Running import that is no longer locked is rerun
            // rather than skipped.
            if (import is { Status: ProcessStatusEnum.Running, Locked: true })
            {
                result.SkippedCount++;
                return;
            }

            // Rerun sends the ETag read above, so an import changed between that read and this
            // call raises OptimisticConcurrencyException and counts as skipped. Both commands pass
            // a null user id.
            try
            {
                import = import == null
                    ? await importCommandHandler.HandleAsync(new SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportAddRequest>(
                        new SubscriptionServiceCreditNetSuiteImportIdentifier { Id = subscriptionId }, new SubscriptionServiceCreditNetSuiteImportAddRequest(), null), cancellationToken).ConfigureAwait(false)
                    : await importCommandHandler.HandleAsync(new SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportRerunRequest>(
                        new SubscriptionServiceCreditNetSuiteImportIdentifier { Id = subscriptionId, ETag = import.ETag }, new SubscriptionServiceCreditNetSuiteImportRerunRequest(), null), cancellationToken).ConfigureAwait(false);
            }
            catch (OptimisticConcurrencyException)
            {
                result.SkippedCount++;
                return;
            }

            // Any status other than Completed after the command counts as an error. Each
            // subscription that gets through adds one to exactly one of the three counters, while
            // any other exception leaves them unchanged and ends the whole pass.
            if (import.Status == ProcessStatusEnum.Completed)
            {
                result.CompletedCount++;
            }
            else
            {
                result.ErrorCount++;
            }
        }
    }
}
