/*
 * Runs the subscription import orchestration. It creates, rewinds and terminates orchestration
 * records through a repository, and processes one batch of subscriptions whose last-modified date
 * falls inside the orchestration's time window. Processing pages through subscriptions
 * oldest-modified first and routes each one, by its product's system id, to an insights, compass,
 * lucid or pro import. Skipped, completed and errored subscriptions are tallied in a result model,
 * which also tracks the newest last-modified date reached. After ten minutes a batch stops with
 * HasMore set. The set of handled subscription ids is stored under the orchestration id, so a
 * later call for the same orchestration skips those ids.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Queries;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Queries;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Queries;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Queries;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Queries;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Queries;
namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Commands
{
    /// <summary>
    /// Keeps no per-call state in fields. Progress for a run travels in the process result model
    /// and in the stored set of processed ids.
    /// </summary>
    public class SubscriptionImportOrchestrationCommandHandler : ISubscriptionImportOrchestrationCommandHandler
    {
        private readonly ISubscriptionImportOrchestrationRepository subscriptionImportOrchestrationRepository;
        private readonly ISubscriptionImportOrchestrationQueryHandler subscriptionImportOrchestrationQueryHandler;
        private readonly ICustomerCommandHandler customerCommandHandler;
        private readonly ICustomerQueryHandler customerQueryHandler;
        private readonly IUserReader userReader;
        private readonly IEmailer emailer;
        private readonly ISubscriptionInsightsImportCommandHandler subscriptionInsightsImportCommandHandler;
        private readonly ISubscriptionInsightsImportQueryHandler subscriptionInsightsImportQueryHandler;
        private readonly ISubscriptionCompassImportCommandHandler subscriptionCompassImportCommandHandler;
        private readonly ISubscriptionCompassImportQueryHandler subscriptionCompassImportQueryHandler;
        private readonly ISubscriptionProImportQueryHandler subscriptionProImportQueryHandler;
        private readonly ISubscriptionProImportCommandHandler subscriptionProImportCommandHandler;
        private readonly ISubscriptionQueryHandler subscriptionQueryHandler;
        /// <summary>
        /// Writes the processed-id set for an orchestration id. It is called at each exit of
        /// ProcessAsync, and the reader below loads the same set at the start.
        /// </summary>
        private readonly ISubscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsRepository subscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsRepository;
        private readonly ISubscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsReader subscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsReader;
        private readonly ISubscriptionLucidImportQueryHandler subscriptionLucidImportQueryHandler;
        private readonly ISubscriptionLucidImportCommandHandler subscriptionLucidImportCommandHandler;


        public SubscriptionImportOrchestrationCommandHandler(ISubscriptionImportOrchestrationRepository subscriptionImportOrchestrationRepository,
            ISubscriptionImportOrchestrationQueryHandler subscriptionImportOrchestrationQueryHandler,
            ICustomerCommandHandler customerCommandHandler, 
            ICustomerQueryHandler customerQueryHandler,
            IUserReader userReader, 
            IEmailer emailer,
            ISubscriptionInsightsImportCommandHandler subscriptionInsightsImportCommandHandler,
            ISubscriptionInsightsImportQueryHandler subscriptionInsightsImportQueryHandler,
            ISubscriptionCompassImportCommandHandler subscriptionCompassImportCommandHandler,
            ISubscriptionCompassImportQueryHandler subscriptionCompassImportQueryHandler,
            ISubscriptionProImportQueryHandler subscriptionProImportQueryHandler,
            ISubscriptionProImportCommandHandler subscriptionProImportCommandHandler,
            ISubscriptionQueryHandler subscriptionQueryHandler,
            ISubscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsRepository subscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsRepository,
            ISubscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsReader subscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsReader,
            ISubscriptionLucidImportQueryHandler subscriptionLucidImportQueryHandler,
            ISubscriptionLucidImportCommandHandler subscriptionLucidImportCommandHandler
            )
        {
            this.subscriptionImportOrchestrationRepository = subscriptionImportOrchestrationRepository;
            this.subscriptionImportOrchestrationQueryHandler = subscriptionImportOrchestrationQueryHandler;
            this.customerCommandHandler = customerCommandHandler;
            this.customerQueryHandler = customerQueryHandler;
            this.userReader = userReader;
            this.emailer = emailer;
            this.subscriptionInsightsImportCommandHandler = subscriptionInsightsImportCommandHandler;
            this.subscriptionInsightsImportQueryHandler = subscriptionInsightsImportQueryHandler;
            this.subscriptionCompassImportCommandHandler = subscriptionCompassImportCommandHandler;
            this.subscriptionCompassImportQueryHandler = subscriptionCompassImportQueryHandler;
            this.subscriptionProImportQueryHandler = subscriptionProImportQueryHandler;
            this.subscriptionProImportCommandHandler = subscriptionProImportCommandHandler;
            this.subscriptionQueryHandler = subscriptionQueryHandler;
            this.subscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsRepository = subscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsRepository;
            this.subscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsReader = subscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsReader;
            this.subscriptionLucidImportQueryHandler = subscriptionLucidImportQueryHandler;
            this.subscriptionLucidImportCommandHandler = subscriptionLucidImportCommandHandler;
        }

        /// <summary>
        /// Starts a new orchestration. The window's upper bound is fixed at the current UTC time,
        /// so subscriptions modified after creation are left for a later orchestration.
        /// </summary>
        public async Task<SubscriptionImportOrchestrationModel> HandleAsync(SubscriptionImportOrchestrationCommand<OrchestrationCreateRequest<SubscriptionImportCreateInputModel>> command, CancellationToken cancellationToken = default)
        {
            // A full import has no lower bound. Otherwise the lower bound resumes from the
            // previous orchestration: if its progress reached 08:30, this run checks from 08:30
            // onward.
            DateTime? checkOnOrAfter = command.Request.Input.Full ? null : await GetCheckOnOrAfterAsync(cancellationToken).ConfigureAwait(false);
            return await subscriptionImportOrchestrationRepository.CreateAsync(new SubscriptionImportOrchestrationInputModel
            {
                CheckOnOrAfter = checkOnOrAfter,
                CheckBefore = DateTime.UtcNow,
                SkipCompleted = command.Request.Input.SkipCompleted
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Passes the identifier and reason straight to the repository, which produces the
        /// resulting model.
        /// </summary>
        public async Task<SubscriptionImportOrchestrationModel> HandleAsync(SubscriptionImportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            return await subscriptionImportOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Passes the identifier and reason straight to the repository, just as rewind does.
        /// </summary>
        public async Task<SubscriptionImportOrchestrationModel> HandleAsync(SubscriptionImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            return await subscriptionImportOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns null when no orchestration exists yet, and the caller treats null as an
        /// unbounded scan.
        /// </summary>
        private async Task<DateTime?> GetCheckOnOrAfterAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                SubscriptionImportOrchestrationModel model = await subscriptionImportOrchestrationQueryHandler.HandleAsync(new OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false);
                // Prefers the last date the previous run actually reached, and falls back to the
                // lower bound it started from. If both are missing the result is null.
                return model.Progress?.LastCheckedLastModifiedDate ?? model.Input?.CheckOnOrAfter;
            }
            catch (ObjectNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Handles one processing pass for an existing orchestration and returns the counts and
        /// progress it gathered.
        /// </summary>
        public async Task<SubscriptionImportOrchestrationProcessResultModel> HandleAsync(SubscriptionImportOrchestrationCommand<SubscriptionImportOrchestrationProcessRequest> command, CancellationToken cancellationToken = default)
        {
            SubscriptionImportOrchestrationInputModel input = command.Request.Input;
            // The high-water date starts equal to CheckOnOrAfter. ProcessAsync compares against
            // that value to tell whether this pass has advanced at all.
            SubscriptionImportOrchestrationProcessResultModel processResult = new SubscriptionImportOrchestrationProcessResultModel
            {
                LastCheckedLastModifiedDate = input.CheckOnOrAfter,
                CheckOnOrAfter = input.CheckOnOrAfter
            };
            // ProcessAsync fills in processResult in place, so the same object is returned
            // afterwards.
            await ProcessAsync(command.Identifier.Id, input, processResult, cancellationToken).ConfigureAwait(false);
            return processResult;
        }

        private async Task ProcessAsync(string orchestrationId, SubscriptionImportOrchestrationInputModel input, SubscriptionImportOrchestrationProcessResultModel processResult, CancellationToken cancellationToken = default)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            // The time budget is checked only before each not-yet-processed subscription, so one
            // slow import can run past ten minutes.
            TimeSpan cutoff = TimeSpan.FromMinutes(10);
            string? continuationToken = null;
            // Queries start five minutes before the lower bound so boundary records are not
            // missed. For example, a CheckOnOrAfter of 12:00 queries from 11:55. Anything in the
            // overlap that this orchestration already handled is filtered out by the id set.
            DateTime? modifiedOnOrAfter = input.CheckOnOrAfter?.AddMinutes(-5);
            // The set is loaded fresh on every call, so a pass that resumes the same orchestration
            // id skips subscriptions that earlier passes finished.
            HashSet<string> alreadyProcessedSubscriptionIds = await GetAllAlreadyProcessedSubscriptionIds(orchestrationId, cancellationToken).ConfigureAwait(false);
            while (true)
            {
                // Pages of at most 100 are returned in ascending last-modified order. That order
                // lets the loop restart a query from the highest date seen without losing older
                // records.
                PagedResult<SubscriptionModel>? result = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetAllQuery
                {
                    ModifiedOnOrAfter = modifiedOnOrAfter,
                    ModifiedBefore = input.CheckBefore,
                    Sort = SubscriptionSortEnum.LastModifiedDate,
                    SortDirection = SortDirectionEnum.Asc,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);
                // An empty page processes nothing and falls through to the continuation check.
                if (result is not null && result.Items.Any())
                {
                    foreach (SubscriptionModel subscription in result.Items)
                    {
                        // A subscription already seen in this orchestration is ignored. It does
                        // not count toward any tally, and it does not move the high-water date.
                        if (!alreadyProcessedSubscriptionIds.Contains(subscription.Id))
                        {
                            // Stopping needs both conditions. The time must be up, and the
                            // high-water date must have moved off its starting value. Without the
                            // second condition a pass could stop with no progress, and the next
                            // pass would start from the same date.
                            if (stopwatch.Elapsed > cutoff && processResult.LastCheckedLastModifiedDate != input.CheckOnOrAfter)
                            {
                                processResult.HasMore = true;
                                // The set is saved before returning so the next pass for this
                                // orchestration does not repeat these subscriptions.
                                await subscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsRepository.UpsertAsync(orchestrationId, alreadyProcessedSubscriptionIds, cancellationToken).ConfigureAwait(false);
                                return;
                            }
                            // Any exception other than the ones caught inside the product methods
                            // propagates from here. In that case the id set is not saved, and the
                            // subscription is not marked.
                            await ProcessSubscriptionAsync(subscription, input.SkipCompleted, processResult, cancellationToken).ConfigureAwait(false);
                            // The high-water date only moves forward. Because the query is sorted
                            // ascending, it normally ends at the date of the last subscription
                            // processed.
                            if (!processResult.LastCheckedLastModifiedDate.HasValue || processResult.LastCheckedLastModifiedDate.Value < subscription.AggregateInfo.LastModifiedDate)
                            {
                                processResult.LastCheckedLastModifiedDate = subscription.AggregateInfo.LastModifiedDate;
                            }
                            // The id is recorded only after processing returns, so a subscription
                            // whose import threw is not marked as handled.
                            alreadyProcessedSubscriptionIds.Add(subscription.Id);
                        }
                    }
                }
                // No continuation token means the last page of the window has been read, so the
                // pass ends here.
                if (result.ContinuationToken is null)
                {
                    // When the high-water date is more than a day older than CheckBefore, it is
                    // pushed forward one second. For example, with CheckBefore at noon and a last
                    // date two days earlier at 08:00:00, the result becomes 08:00:01. A last date
                    // of 01:00 on the same day as CheckBefore is left unchanged.
                    if (processResult.LastCheckedLastModifiedDate.HasValue && input.CheckBefore.HasValue && processResult.LastCheckedLastModifiedDate.Value < input.CheckBefore.Value.AddDays(-1))
                    {
                        processResult.LastCheckedLastModifiedDate = processResult.LastCheckedLastModifiedDate.Value.AddSeconds(1);
                    }
                    // HasMore is false only on this path, where the whole window has been walked.
                    processResult.HasMore = false;
                    await subscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsRepository.UpsertAsync(orchestrationId, alreadyProcessedSubscriptionIds, cancellationToken).ConfigureAwait(false);
                    return;
                }
                // If this page advanced the high-water date, the query restarts from that date
                // with no token instead of following the old token. For example, if a page ended
                // at 12:07, the next query runs from 12:07. Records re-read at that date are
                // dropped by the id set.
                if (modifiedOnOrAfter != processResult.LastCheckedLastModifiedDate)
                {
                    modifiedOnOrAfter = processResult.LastCheckedLastModifiedDate;
                    continuationToken = null;
                }
                else
                {
                    // An unchanged high-water date means the page held no new subscriptions, so
                    // paging continues with the token.
                    continuationToken = result.ContinuationToken;
                }
            }
        }

        /// <summary>
        /// Routes a subscription to the import for its product. A product whose system id matches
        /// no case only increases the skipped count.
        /// </summary>
        private async Task ProcessSubscriptionAsync(SubscriptionModel subscription, bool skipCompleted, SubscriptionImportOrchestrationProcessResultModel processResult, CancellationToken cancellationToken = default)
        {
            if (subscription is null)
            {
                // The exception carries no parameter name.
                throw new ArgumentNullException();
            }

            // The switch depends on the mapper returning exactly these lowercase ids. Any other
            // value falls to the default branch.
            var systemId = Bratalor.Central.Cloud.Domain.SoftwareProduct.SoftwareProductSystemIdMapper.GetSystemId(subscription.SoftwareProduct.Id);
            switch (systemId)
            {
                case "insights":
                    await ProcessInsightsSubscriptionAsync(subscription, skipCompleted, processResult, cancellationToken).ConfigureAwait(false);
                    break;
                case "compass":
                    await ProcessCompassSubscriptionAsync(subscription, skipCompleted, processResult, cancellationToken).ConfigureAwait(false);
                    break;
                case "lucid":
                    await ProcessLucidSubscriptionAsync(subscription, skipCompleted, processResult, cancellationToken).ConfigureAwait(false);
                    break;
                case "pro":
                    await ProcessProSubscriptionAsync(subscription, skipCompleted, processResult, cancellationToken).ConfigureAwait(false);
                    break;
                default:
                    processResult.SkippedCount++;
                    break;
            }
            ;

        }

        /// <summary>
        /// Ensures an insights import exists and has been run for the subscription, and records the
        /// outcome in processResult. A missing import is added; an existing one is rerun with its
        /// ETag.
        /// </summary>
        private async Task ProcessInsightsSubscriptionAsync(SubscriptionModel subscription, bool skipCompleted, SubscriptionImportOrchestrationProcessResultModel processResult, CancellationToken cancellationToken)
        {
            SubscriptionInsightsImportModel? subscriptionImport;
            try
            {
                subscriptionImport = await subscriptionInsightsImportQueryHandler.HandleAsync(new SubscriptionInsightsImportGetByIdQuery
                {
                    Id = subscription.Id
                }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                // Not found is an expected case. It leads to an add instead of a rerun.
                subscriptionImport = null;
            }
            // Unlike the other three products, insights skips any running import, whether it is
            // locked or not.
            if (subscriptionImport is not null && subscriptionImport.Status == ProcessStatusEnum.Running)
            {
                // skip
                processResult.SkippedCount++;
                return;
            }
            // A completed import is rerun unless skipCompleted is set. A null import never matches
            // here, because the status comparison is false.
            if ((subscriptionImport?.Status == ProcessStatusEnum.Completed) && skipCompleted)
            {
                processResult.SkippedCount++;
                return;
            }
            if (subscriptionImport is null)
            {
                // The status of the model returned here decides which count is increased below.
                subscriptionImport = await subscriptionInsightsImportCommandHandler.HandleAsync(new SubscriptionInsightsImportCommand<SubscriptionInsightsImportAddRequest>(new SubscriptionInsightsImportIdentifier
                {
                    Id = subscription.Id
                }, new SubscriptionInsightsImportAddRequest(), null), cancellationToken).ConfigureAwait(false);
            }
            else
            {
                try
                {
                    // The ETag from the read above guards the rerun. If the import changed in
                    // between, the rerun fails with a concurrency error instead of overwriting.
                    // Force is false.
                    subscriptionImport = await subscriptionInsightsImportCommandHandler.HandleAsync(new SubscriptionInsightsImportCommand<SubscriptionInsightsImportRerunRequest>(new SubscriptionInsightsImportIdentifier
                    {
                        Id = subscription.Id,
                        ETag = subscriptionImport.ETag
                    }, new SubscriptionInsightsImportRerunRequest
                    {
                        Force = false
                    }, null), cancellationToken).ConfigureAwait(false);
                }
                catch (OptimisticConcurrencyException)
                {
                    // skip
                    processResult.SkippedCount++;
                    return;
                }
            }
            // Any status other than Completed after the add or rerun, Running included, is counted
            // as an error.
            if (subscriptionImport.Status == ProcessStatusEnum.Completed)
            {
                processResult.CompletedCount++;
            }
            else
            {
                processResult.ErrorCount++;
            }
        }

        /// <summary>
        /// Follows the same steps as the insights path, except that a running import is skipped
        /// only when it is also locked. A running, unlocked compass import gets a rerun.
        /// </summary>
        private async Task ProcessCompassSubscriptionAsync(SubscriptionModel subscription, bool skipCompleted, SubscriptionImportOrchestrationProcessResultModel processResult, CancellationToken cancellationToken)
        {
            SubscriptionCompassImportModel? subscriptionImport;
            try
            {
                subscriptionImport = await subscriptionCompassImportQueryHandler.HandleAsync(new SubscriptionCompassImportGetByIdQuery
                {
                    Id = subscription.Id
                }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                subscriptionImport = null;
            }
            // The Locked check means a Running status alone does not block a rerun here.
            if (subscriptionImport is not null && subscriptionImport.Status == ProcessStatusEnum.Running && subscriptionImport.Locked)
            {
                // skip
                processResult.SkippedCount++;
                return;
            }
            if ((subscriptionImport?.Status == ProcessStatusEnum.Completed) && skipCompleted)
            {
                processResult.SkippedCount++;
                return;
            }
            if (subscriptionImport is null)
            {
                subscriptionImport = await subscriptionCompassImportCommandHandler.HandleAsync(new SubscriptionCompassImportCommand<SubscriptionCompassImportAddRequest>(new SubscriptionCompassImportIdentifier
                {
                    Id = subscription.Id
                }, new SubscriptionCompassImportAddRequest(), null), cancellationToken).ConfigureAwait(false);
            }
            else
            {
                try
                {
                    // The rerun is conditioned on the ETag just read. A mismatch is caught below
                    // and counted as skipped.
                    subscriptionImport = await subscriptionCompassImportCommandHandler.HandleAsync(new SubscriptionCompassImportCommand<SubscriptionCompassImportRerunRequest>(new SubscriptionCompassImportIdentifier
                    {
                        Id = subscription.Id,
                        ETag = subscriptionImport.ETag
                    }, new SubscriptionCompassImportRerunRequest
                    {
                        Force = false
                    }, null), cancellationToken).ConfigureAwait(false);
                }
                catch (OptimisticConcurrencyException)
                {
                    // skip
                    processResult.SkippedCount++;
                    return;
                }
            }
            // Only Completed counts as success, and every other status is tallied as an error.
            if (subscriptionImport.Status == ProcessStatusEnum.Completed)
            {
                processResult.CompletedCount++;
            }
            else
            {
                processResult.ErrorCount++;
            }
        }

        /// <summary>
        /// Follows the same steps as the compass path for pro imports: look up the import, skip it
        /// if running and locked or if completed with skipCompleted set, otherwise add or rerun,
        /// then count the outcome.
        /// </summary>
        private async Task ProcessProSubscriptionAsync(SubscriptionModel subscription, bool skipCompleted, SubscriptionImportOrchestrationProcessResultModel processResult, CancellationToken cancellationToken)
        {
            SubscriptionProImportModel? subscriptionImport;
            try
            {
                subscriptionImport = await subscriptionProImportQueryHandler.HandleAsync(new SubscriptionProImportGetByIdQuery
                {
                    Id = subscription.Id
                }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                subscriptionImport = null;
            }
            // A running import is left alone only when it is also locked.
            if (subscriptionImport is not null && subscriptionImport.Status == ProcessStatusEnum.Running && subscriptionImport.Locked)
            {
                // skip
                processResult.SkippedCount++;
                return;
            }
            if ((subscriptionImport?.Status == ProcessStatusEnum.Completed) && skipCompleted)
            {
                processResult.SkippedCount++;
                return;
            }
            if (subscriptionImport is null)
            {
                subscriptionImport = await subscriptionProImportCommandHandler.HandleAsync(new SubscriptionProImportCommand<SubscriptionProImportAddRequest>(new SubscriptionProImportIdentifier
                {
                    Id = subscription.Id
                }, new SubscriptionProImportAddRequest(), null), cancellationToken).ConfigureAwait(false);
            }
            else
            {
                try
                {
                    // Reruns with the ETag from the lookup. A concurrent change is caught below
                    // and counted as skipped.
                    subscriptionImport = await subscriptionProImportCommandHandler.HandleAsync(new SubscriptionProImportCommand<SubscriptionProImportRerunRequest>(new SubscriptionProImportIdentifier
                    {
                        Id = subscription.Id,
                        ETag = subscriptionImport.ETag
                    }, new SubscriptionProImportRerunRequest
                    {
                        Force = false
                    }, null), cancellationToken).ConfigureAwait(false);
                }
                catch (OptimisticConcurrencyException)
                {
                    // skip
                    processResult.SkippedCount++;
                    return;
                }
            }
            // Any status other than Completed is counted as an error.
            if (subscriptionImport.Status == ProcessStatusEnum.Completed)
            {
                processResult.CompletedCount++;
            }
            else
            {
                processResult.ErrorCount++;
            }
        }

        /// <summary>
        /// Follows the same steps as the compass and pro paths for lucid imports, including the
        /// rule that a running import is skipped only when it is also locked.
        /// </summary>
        private async Task ProcessLucidSubscriptionAsync(SubscriptionModel subscription, bool skipCompleted, SubscriptionImportOrchestrationProcessResultModel processResult, CancellationToken cancellationToken)
        {
            SubscriptionLucidImportModel? subscriptionImport;
            try
            {
                subscriptionImport = await subscriptionLucidImportQueryHandler.HandleAsync(new SubscriptionLucidImportGetByIdQuery
                {
                    Id = subscription.Id
                }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                subscriptionImport = null;
            }
            // Both Running and Locked must hold for the subscription to be skipped.
            if (subscriptionImport is not null && subscriptionImport.Status == ProcessStatusEnum.Running && subscriptionImport.Locked)
            {
                // skip
                processResult.SkippedCount++;
                return;
            }
            if ((subscriptionImport?.Status == ProcessStatusEnum.Completed) && skipCompleted)
            {
                processResult.SkippedCount++;
                return;
            }
            if (subscriptionImport is null)
            {
                subscriptionImport = await subscriptionLucidImportCommandHandler.HandleAsync(new SubscriptionLucidImportCommand<SubscriptionLucidImportAddRequest>(new SubscriptionLucidImportIdentifier
                {
                    Id = subscription.Id
                }, new SubscriptionLucidImportAddRequest(), null), cancellationToken).ConfigureAwait(false);
            }
            else
            {
                try
                {
                    // Reruns with the ETag from the lookup, so a change made in between raises the
                    // concurrency exception handled below.
                    subscriptionImport = await subscriptionLucidImportCommandHandler.HandleAsync(new SubscriptionLucidImportCommand<SubscriptionLucidImportRerunRequest>(new SubscriptionLucidImportIdentifier
                    {
                        Id = subscription.Id,
                        ETag = subscriptionImport.ETag
                    }, new SubscriptionLucidImportRerunRequest
                    {
                        Force = false
                    }, null), cancellationToken).ConfigureAwait(false);
                }
                catch (OptimisticConcurrencyException)
                {
                    // skip
                    processResult.SkippedCount++;
                    return;
                }
            }
            // Any status other than Completed is counted as an error.
            if (subscriptionImport.Status == ProcessStatusEnum.Completed)
            {
                processResult.CompletedCount++;
            }
            else
            {
                processResult.ErrorCount++;
            }
        }

        /// <summary>
        /// Loads the ids stored for this orchestration into a set, giving fast membership checks in
        /// the paging loop. Any duplicate ids collapse into one.
        /// </summary>
        private async Task<HashSet<string>> GetAllAlreadyProcessedSubscriptionIds(string orchestrationId, CancellationToken cancellationToken = default)
        {
            return (await subscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsReader.GetAllAsync(orchestrationId, cancellationToken).ConfigureAwait(false)).ToHashSet();
        }

    }
}
