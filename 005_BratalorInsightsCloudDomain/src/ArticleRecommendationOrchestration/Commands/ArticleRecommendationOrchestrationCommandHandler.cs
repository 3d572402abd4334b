/*
 * Validates and forwards create, rewind and terminate requests for article recommendation
 * orchestrations to a repository, and runs batch jobs that rebuild article recommendations per
 * account. A batch loads the set of published article ids once, then handles its accounts one at a
 * time. For each account it starts or creates a sync record, then pages through that account's
 * questionnaire results, compass program runs and methylation program runs. Each of those sources
 * is turned into a list of published articles to recommend, and that list is sent as the
 * recommendations for the source. One shared batch result object collects the counts of accounts,
 * skips and added or removed recommendations. The sync record is marked completed when all three
 * source kinds succeed, or marked with the error text when one of them throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using Bratalor.Insights.Cloud.Domain.Article.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Models;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Models;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Models;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries;
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;
using ZettaVision.CloudCore.Domain.Run.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Commands
{
    /// <summary>
    /// Holds no mutable state of its own. Every call works through the thirteen injected
    /// collaborators, and batch counters live in the result object passed down through the private
    /// methods.
    /// </summary>
    public class ArticleRecommendationOrchestrationCommandHandler
        : IArticleRecommendationOrchestrationCommandHandler
    {
        private readonly IArticleRecommendationOrchestrationRepository articleRecommendationOrchestrationRepository;
        private readonly IArticleRecommendationOrchestrationQueryHandler articleRecommendationOrchestrationQueryHandler;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IArticleRecommendationAccountSyncCommandHandler articleRecommendationAccountSyncCommandHandler;
        private readonly IArticleRecommendationAccountSyncQueryHandler articleRecommendationAccountSyncQueryHandler;
        private readonly IQuestionnaireResultQueryHandler questionnaireResultQueryHandler;
        private readonly IArticleQuestionResultQueryHandler articleQuestionResultQueryHandler;
        private readonly IArticleRecommendationCommandHandler articleRecommendationCommandHandler;
        private readonly IArticleQueryHandler articleQueryHandler;
        private readonly ICompassProgramRunQueryHandler compassProgramRunQueryHandler;
        private readonly IMethylationProgramRunQueryHandler methylationProgramRunQueryHandler;
        private readonly IArticleProductQueryHandler articleProductQueryHandler;
        /// <summary>
        /// Supplies the distributor id used to qualify methylation shopping-list items. Compass
        /// runs use the distributor id from their own settings instead.
        /// </summary>
        private readonly IDistributorJalrezaConfig distributorJalrezaConfig;

        /// <summary>
        /// Stores each dependency as given, with no null checks. A missing dependency only shows up
        /// when the method that uses it is called.
        /// </summary>
        public ArticleRecommendationOrchestrationCommandHandler(
            IArticleRecommendationOrchestrationRepository articleRecommendationOrchestrationRepository,
            IArticleRecommendationOrchestrationQueryHandler articleRecommendationOrchestrationQueryHandler,
            IAccountQueryHandler accountQueryHandler,
            IArticleRecommendationAccountSyncCommandHandler articleRecommendationAccountSyncCommandHandler,
            IArticleRecommendationAccountSyncQueryHandler articleRecommendationAccountSyncQueryHandler,
            IQuestionnaireResultQueryHandler questionnaireResultQueryHandler,
            IArticleQuestionResultQueryHandler articleQuestionResultQueryHandler,
            IArticleRecommendationCommandHandler articleRecommendationCommandHandler,
            IArticleQueryHandler articleQueryHandler,
            ICompassProgramRunQueryHandler compassProgramRunQueryHandler,
            IMethylationProgramRunQueryHandler methylationProgramRunQueryHandler,
            IArticleProductQueryHandler articleProductQueryHandler,
            IDistributorJalrezaConfig distributorJalrezaConfig)
        {
            this.articleRecommendationOrchestrationRepository = articleRecommendationOrchestrationRepository;
            this.articleRecommendationOrchestrationQueryHandler = articleRecommendationOrchestrationQueryHandler;
            this.accountQueryHandler = accountQueryHandler;
            this.articleRecommendationAccountSyncCommandHandler = articleRecommendationAccountSyncCommandHandler;
            this.articleRecommendationAccountSyncQueryHandler = articleRecommendationAccountSyncQueryHandler;
            this.questionnaireResultQueryHandler = questionnaireResultQueryHandler;
            this.articleQuestionResultQueryHandler = articleQuestionResultQueryHandler;
            this.articleRecommendationCommandHandler = articleRecommendationCommandHandler;
            this.articleQueryHandler = articleQueryHandler;
            this.compassProgramRunQueryHandler = compassProgramRunQueryHandler;
            this.methylationProgramRunQueryHandler = methylationProgramRunQueryHandler;
            this.articleProductQueryHandler = articleProductQueryHandler;
            this.distributorJalrezaConfig = distributorJalrezaConfig;
        }
        public async Task<ArticleRecommendationOrchestrationModel> HandleAsync(ArticleRecommendationOrchestrationCommand<OrchestrationCreateRequest<ArticleRecommendationOrchestrationInputModel>> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A missing input is replaced on the command itself. The checks below and the
            // repository then always get a non-null model.
            if (command.Request.Input == null)
            {
                command.Request.Input = new ArticleRecommendationOrchestrationInputModel();
            }

            // Count() enumerates the sequence. A list of 101 ids throws, while exactly 100 passes.
            if (command.Request.Input.AccountIds != null && command.Request.Input.AccountIds.Count() > 100)
            {
                throw new ArgumentException("Cannot use more than 100 account ids");
            }

            // Compares the distinct count with the full count, so [a, b, a] gives 2 versus 3 and
            // is rejected. The Any() guard lets an empty list through without this work.
            if (command.Request.Input.AccountIds != null && command.Request.Input.AccountIds.Any() && command.Request.Input.AccountIds.Distinct().Count() != command.Request.Input.AccountIds.Count())
            {
                throw new ArgumentException("AccountIds must be unique");
            }

            // The input persisted here is the possibly replaced object, so a create with no input
            // stores a default model.
            return await articleRecommendationOrchestrationRepository
                .CreateAsync(command.Request.Input, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Passes the identifier and reason straight to the repository. No validation is done at
        /// this level.
        /// </summary>
        public async Task<ArticleRecommendationOrchestrationModel> HandleAsync(ArticleRecommendationOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await articleRecommendationOrchestrationRepository
                .RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Like rewind, termination is a direct pass-through to the repository with the caller's
        /// reason.
        /// </summary>
        public async Task<ArticleRecommendationOrchestrationModel> HandleAsync(ArticleRecommendationOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await articleRecommendationOrchestrationRepository
                .TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }


        /// <summary>
        /// Returns the counters gathered while processing every account in the request. A failure
        /// in any account propagates, so the partial counts are not returned.
        /// </summary>
        public async Task<ArticleRecommendationOrchestrationBatchResultModel> HandleAsync(ArticleRecommendationOrchestrationCommand<ArticleRecommendationOrchestrationProcessBatchRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = new ArticleRecommendationOrchestrationBatchResultModel();

            // A null or empty id list returns an all-zero result without querying articles or
            // touching any sync record.
            if (command.Request.AccountIds == null || !command.Request.AccountIds.Any())
            {
                return result;
            }

            // Pre-fetch all published article IDs once for the entire batch operation
            var articlesResult = await articleQueryHandler.HandleAsync(new ArticleGetAllQuery() {Archived = false, Published = true, Paged = false}).ConfigureAwait(false);
            // If the query returns no Items, the set is empty and every candidate recommendation
            // below is filtered out.
            var publishedArticleIds = articlesResult.Items?.Select(a => a.Id).ToList() ?? new List<string>();
            // The set gives constant-time Contains checks in the per-source filters, which run
            // once for every matched article.
            var publishedArticleIdHashSet = new HashSet<string>(publishedArticleIds);

            // Accounts are processed one after another in request order. An exception from one
            // account ends the loop, and later accounts are not processed.
            foreach (var accountId in command.Request.AccountIds)
            {
                await ProcessAccountAsync(accountId, result, command.Request.Full, publishedArticleIdHashSet, cancellationToken).ConfigureAwait(false);
            }
            return result;
        }

        /// <summary>
        /// Brackets the work for one account with sync-record state changes: start or create first,
        /// then completed or error at the end. The batch counters are updated in place.
        /// </summary>
        private async Task ProcessAccountAsync(string accountId, ArticleRecommendationOrchestrationBatchResultModel batchResult, bool full, HashSet<string> publishedArticleIds, CancellationToken cancellationToken)
        {
            // Counted before any check, so accounts that are skipped or that fail are still
            // included in TotalAccounts.
            batchResult.TotalAccounts++;

            ArticleRecommendationAccountSyncModel accountSync;
            
            try
            {
                // A missing sync record raises ObjectNotFoundException, which the catch below
                // turns into a create. The same applies if the start-update call inside this try
                // throws that exception.
                accountSync = await articleRecommendationAccountSyncQueryHandler.HandleAsync(new ArticleRecommendationAccountSyncGetByIdQuery() { Id = accountId }).ConfigureAwait(false);

                // Only an in-progress record (Running or Initializing) can cause a skip, and only
                // when it is recent.
                if (accountSync.State == RunStateEnum.Running || accountSync.State == RunStateEnum.Initializing)
                {
                    // For example, a run that started 30 minutes ago is skipped. One that started
                    // 90 minutes ago is treated as stale and started again.
                    if (DateTime.UtcNow - accountSync.RunDate < TimeSpan.FromHours(1))
                    {
                        batchResult.SkippedAccounts++;
                        return;
                    }
                }

                // The record returned here replaces the one read above. Its LastCompletedRunDate
                // is what drives incremental mode below.
                accountSync = await articleRecommendationAccountSyncCommandHandler.HandleAsync
                (
                    new ArticleRecommendationAccountSyncCommand<ArticleRecommendationAccountSyncStartUpdateRequest>
                    (
                        new ArticleRecommendationAccountSyncIdentifier(accountId),
                        new ArticleRecommendationAccountSyncStartUpdateRequest()
                    )
                ).ConfigureAwait(false);
            }
            catch (ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException)
            {
                // On a first run the newly created record is used as the account's sync record. It
                // also supplies LastCompletedRunDate for the incremental filter.
                accountSync = await articleRecommendationAccountSyncCommandHandler.HandleAsync
                (
                    new ArticleRecommendationAccountSyncCommand<ArticleRecommendationAccountSyncCreateRequest>
                    (
                        new ArticleRecommendationAccountSyncIdentifier(accountId),
                        new ArticleRecommendationAccountSyncCreateRequest()
                    )
                ).ConfigureAwait(false);
            }

            // A null date means no modification filter, so a full run reads every blob. An
            // incremental run reads only blobs modified on or after the last completed run.
            DateTime? lastCompletedRunDate = null;
            if (!full)
            {
                lastCompletedRunDate = accountSync.LastCompletedRunDate;
            }
            
            try
            {
                // The three source kinds run in this fixed order. If one throws, the kinds after
                // it are not processed for this account.
                await ProcessAccountQuestionnaireResultsAsync(accountId, batchResult, lastCompletedRunDate, publishedArticleIds, cancellationToken).ConfigureAwait(false);
                await ProcessAccountCompassProgramRunsAsync(accountId, batchResult, lastCompletedRunDate, publishedArticleIds, cancellationToken).ConfigureAwait(false);
                await ProcessAccountMethylationProgramRunsAsync(accountId, batchResult, lastCompletedRunDate, publishedArticleIds, cancellationToken).ConfigureAwait(false);
            }
            catch(Exception exception)
            {
                // Stores the exception text on the sync record before rethrowing. The batch loop
                // therefore stops with the account marked as errored rather than left in progress.
                await articleRecommendationAccountSyncCommandHandler.HandleAsync(new ArticleRecommendationAccountSyncCommand<RunErrorRequest>(new ArticleRecommendationAccountSyncIdentifier(accountId), new RunErrorRequest() { Error = exception.ToString() })).ConfigureAwait(false);
                throw exception;
            }
            
            // Reached only when all three source kinds finished without throwing.
            await articleRecommendationAccountSyncCommandHandler.HandleAsync(new ArticleRecommendationAccountSyncCommand<RunCompletedRequest>(new ArticleRecommendationAccountSyncIdentifier(accountId), new RunCompletedRequest())).ConfigureAwait(false);
        }

        private async Task ProcessAccountQuestionnaireResultsAsync(string accountId, ArticleRecommendationOrchestrationBatchResultModel batchResult, DateTime? lastCompletedRunDate, HashSet<string> publishedArticleIds, CancellationToken cancellationToken)
        {
            // The same query object is reused for every page. Only its PageParameters change
            // between requests.
            var query = new QuestionnaireResultGetAllSummariesFromAccountQuery()
            {
                AccountId = accountId,
                BlobModifiedOnOrAfter = lastCompletedRunDate
            };

            // A null token requests the first page. The loop ends when a page comes back with a
            // null token.
            string continuationToken = null;
            do
            {
                // Each page asks for at most 1000 summaries.
                query.PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel() { ContinuationToken = continuationToken, MaxItemCount = 1000 };

                var queryResult = await questionnaireResultQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                if (queryResult.Items != null && queryResult.Items.Any())
                {
                    foreach (var questionnaireResultSummary in queryResult.Items)
                    {
                        // Summaries without a blob modification date are skipped, because the
                        // source's LastModifiedDate is built from that date's Value.
                        if (questionnaireResultSummary.BlobLastModifiedDate == null)
                        {
                            continue;
                        }

                        await ProcessQuestionnaireResultAsync(accountId, questionnaireResultSummary, batchResult, publishedArticleIds, cancellationToken).ConfigureAwait(false);
                    }
                }

                // An empty or null page still advances the token, so paging continues while the
                // store keeps returning tokens.
                continuationToken = queryResult.ContinuationToken;
            } while (continuationToken != null);
        }

        /// <summary>
        /// Loads one full questionnaire result and matches its answers against article question
        /// results. It then sends the resulting published-article list as the recommendations for
        /// that questionnaire source.
        /// </summary>
        private async Task ProcessQuestionnaireResultAsync(
            string accountId, 
            QuestionnaireResultBlobSummaryModel questionnaireResultSummary, 
            ArticleRecommendationOrchestrationBatchResultModel batchResult,
            HashSet<string> publishedArticleIds,
            CancellationToken cancellationToken)
        {
            // The lookup uses the summary's own AccountId and ClientId rather than the accountId
            // parameter.
            var qr = await questionnaireResultQueryHandler.HandleAsync(new QuestionnaireResultGetByIdQuery() { AccountId = questionnaireResultSummary.AccountId, ClientId = questionnaireResultSummary.ClientId, Id = questionnaireResultSummary.Id }, cancellationToken).ConfigureAwait(false);

            // With no question results, no change request is sent, so any recommendations already
            // stored for this source stay as they are.
            if (qr.QuestionResults == null || !qr.QuestionResults.Any())
            {
                return;
            }

            var idsAndResults = new HashSet<string>();
            foreach (var questionResult in qr.QuestionResults)
            {
                // The key has the form id.result, so question q1 answered yes becomes "q1.yes".
                // The set drops repeated answers.
                idsAndResults.Add(questionResult.Id + "." + questionResult.Result);
            }

            // Matches every key in one unpaged query, returning article question results whose
            // question id and result match an answer.
            var articleQuestionResults = await articleQuestionResultQueryHandler.HandleAsync(new ArticleQuestionResultGetAllQuery() { QuestionIdAndResults = idsAndResults, Paged = false }).ConfigureAwait(false);

            // Keeps only published articles. The reason id has the form questions.q1.results.yes.
            // If the query returned no Items, the list is null rather than empty.
            var sourceRecommendations = articleQuestionResults.Items?
                .Where(a => publishedArticleIds.Contains(a.ArticleId))
                .Select(a => new ArticleSourceRecommendationModel { 
                        ArticleId = a.ArticleId, 
                        Reason = new ArticleRecommendationReasonModel(){Id = "questions."+a.QuestionId+".results."+a.Result, Type = ArticleRecommendationReasonEnum.QuestionnaireResult }
                }).ToList();

            // Sends the filtered list as the recommendations for source questionnaireresults.{id}
            // on this account. The summary's blob date is used as the source's modification date.
            var result = await articleRecommendationCommandHandler.HandleAsync(new ArticleRecommendationCommand<ArticleRecommendationChangeSourceRecommendationsRequest>( new ArticleRecommendationIdentifier() { AccountId = accountId }, 
                new ArticleRecommendationChangeSourceRecommendationsRequest()
                {
                    ClientId = questionnaireResultSummary.ClientId,
                    Source = new ArticleRecommendationSourceModel()
                    {
                        Id = "questionnaireresults." + questionnaireResultSummary.Id,
                        LastModifiedDate = questionnaireResultSummary.BlobLastModifiedDate.Value
                    },
                    SourceRecommendations = sourceRecommendations
                })
            ).ConfigureAwait(false);

            // Adds this source's reported Added and Removed counts to the batch-wide totals.
            batchResult.AddedRecommendations += result.Added;
            batchResult.RemovedRecommendations += result.Removed;
        }
        /// <summary>
        /// Uses the same paging pattern as questionnaire results: pages of up to 1000 compass run
        /// summaries, filtered by blob modification date when running incrementally.
        /// </summary>
        private async Task ProcessAccountCompassProgramRunsAsync(string accountId, ArticleRecommendationOrchestrationBatchResultModel batchResult, DateTime? lastCompletedRunDate, HashSet<string> publishedArticleIds, CancellationToken cancellationToken)
        {
            var query = new CompassProgramRunGetAllSummariesQuery()
            {
                AccountId = accountId,
                BlobModifiedOnOrAfter = lastCompletedRunDate
            };

            string continuationToken = null;
            do
            {
                query.PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel() { ContinuationToken = continuationToken, MaxItemCount = 1000 };

                var queryResult = await compassProgramRunQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                if (queryResult.Items != null && queryResult.Items.Any())
                {
                    foreach (var compassProgramRunSummary in queryResult.Items)
                    {
                        // Skipped for the same reason as questionnaire summaries: the source date
                        // needs a value.
                        if (compassProgramRunSummary.BlobLastModifiedDate == null)
                        {
                            continue;
                        }

                        await ProcessCompassProgramRunAsync(accountId, compassProgramRunSummary, batchResult, publishedArticleIds, cancellationToken).ConfigureAwait(false);
                    }
                }

                // The loop stops only on a null continuation token.
                continuationToken = queryResult.ContinuationToken;
            } while (continuationToken != null);
        }

        /// <summary>
        /// Turns one compass program run's combined shopping list into ShoppingList-type article
        /// recommendations for that run's source.
        /// </summary>
        private async Task ProcessCompassProgramRunAsync(
            string accountId, 
            ProgramRunBlobSummaryModel compassProgramRunSummary, 
            ArticleRecommendationOrchestrationBatchResultModel batchResult,
            HashSet<string> publishedArticleIds,
            CancellationToken cancellationToken)
        {
            // The full run supplies the shopping list, the client id and the settings used to
            // qualify product ids.
            var compassProgramRun = await compassProgramRunQueryHandler.HandleAsync(new CompassProgramRunGetByIdQuery() { AccountId = compassProgramRunSummary.AccountId, Id = compassProgramRunSummary.Id }, cancellationToken).ConfigureAwait(false);
            
            // Create a copy of the shopping list items
            var shoppingListItems = compassProgramRun.ShoppingListCombined == null
                ? new HashSet<string>()
                : new HashSet<string>(compassProgramRun.ShoppingListCombined);

            // The product query is skipped for an empty list. Ids are prefixed with the run's
            // distributor id, so distributor d1 and item p9 become "d1.p9".
            var articleProducts = shoppingListItems.Any()
                ? (await articleProductQueryHandler.HandleAsync(
                    new ArticleProductGetAllQuery()
                    {
                        DistributorProductIds = shoppingListItems.Select(p => compassProgramRun.Settings.DistributorId + "." + p).ToList(), 
                        Paged = false
                    }).ConfigureAwait(false)).Items
                : new List<ArticleProductModel>();

            // Keeps only published articles. The reason id has the form
            // distributors.d1.distributorproducts.p9. Null Items from the query leave the list
            // null.
            var sourceRecommendations = articleProducts?
                .Where(a => publishedArticleIds.Contains(a.ArticleId))
                .Select(
                    a => new ArticleSourceRecommendationModel
                    {
                        ArticleId = a.ArticleId,
                        Reason = new ArticleRecommendationReasonModel()
                        {
                            Id = "distributors." + a.DistributorId +
                                 ".distributorproducts." + a.ProductId,
                            Type = ArticleRecommendationReasonEnum.ShoppingList
                        }
                    }).ToList();

            // Unlike questionnaire results, an empty shopping list still sends a change request,
            // with an empty list, for source compassprogramruns.{id}.
            var result = await articleRecommendationCommandHandler.HandleAsync(
                new ArticleRecommendationCommand<ArticleRecommendationChangeSourceRecommendationsRequest>(
                    new ArticleRecommendationIdentifier { AccountId = accountId },
                    new ArticleRecommendationChangeSourceRecommendationsRequest()
                    {
                        ClientId = compassProgramRun.ClientId,
                        Source = new ArticleRecommendationSourceModel()
                        {
                            Id = "compassprogramruns." + compassProgramRun.Id,
                            LastModifiedDate = compassProgramRunSummary.BlobLastModifiedDate.Value
                        },
                        SourceRecommendations = sourceRecommendations
                    })
            ).ConfigureAwait(false);

            // Adds this run's reported Added and Removed counts to the batch totals.
            batchResult.AddedRecommendations += result.Added;
            batchResult.RemovedRecommendations += result.Removed;
        }

        /// <summary>
        /// Uses the same paging pattern, applied to methylation program run summaries.
        /// </summary>
        private async Task ProcessAccountMethylationProgramRunsAsync(string accountId, ArticleRecommendationOrchestrationBatchResultModel batchResult, DateTime? lastCompletedRunDate, HashSet<string> publishedArticleIds, CancellationToken cancellationToken)
        {
            var query = new MethylationProgramRunGetAllSummariesQuery()
            {
                AccountId = accountId,
                BlobModifiedOnOrAfter = lastCompletedRunDate
            };

            string continuationToken = null;
            do
            {
                query.PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel() { ContinuationToken = continuationToken, MaxItemCount = 1000 };

                var queryResult = await methylationProgramRunQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                if (queryResult.Items != null && queryResult.Items.Any())
                {
                    foreach (var methylationProgramRunSummary in queryResult.Items)
                    {
                        // Summaries without a blob date are skipped, because the source date needs
                        // a value.
                        if (methylationProgramRunSummary.BlobLastModifiedDate == null)
                        {
                            continue;
                        }

                        await ProcessMethylationProgramRunAsync(accountId, methylationProgramRunSummary, batchResult, publishedArticleIds, cancellationToken).ConfigureAwait(false);
                    }
                }

                // The loop stops only on a null continuation token.
                continuationToken = queryResult.ContinuationToken;
            } while (continuationToken != null);
        }

        /// <summary>
        /// Matches the compass flow, except that product ids are qualified with the configured
        /// distributor id rather than one stored on the run.
        /// </summary>
        private async Task ProcessMethylationProgramRunAsync(
            string accountId, 
            ProgramRunBlobSummaryModel methylationProgramRunSummary,
            ArticleRecommendationOrchestrationBatchResultModel batchResult,
            HashSet<string> publishedArticleIds,
            CancellationToken cancellationToken)
        {
            // The full run supplies the shopping list, the client id and the run id used in the
            // source id.
            var methylationProgramRun = await methylationProgramRunQueryHandler.HandleAsync(new MethylationProgramRunGetByIdQuery() { AccountId = methylationProgramRunSummary.AccountId, Id = methylationProgramRunSummary.Id }, cancellationToken).ConfigureAwait(false);
            
            // Create a copy of the shopping list items
            var shoppingListItemsCopy = methylationProgramRun.ShoppingListCombined == null 
                ? new HashSet<string>() 
                : new HashSet<string>(methylationProgramRun.ShoppingListCombined);

            // Every item is prefixed with distributorJalrezaConfig.DistributorId, so configured
            // distributor d1 and item p9 query "d1.p9".
            var articleProducts = shoppingListItemsCopy.Any()
                ? (await articleProductQueryHandler.HandleAsync(
                    new ArticleProductGetAllQuery()
                    {
                        DistributorProductIds = shoppingListItemsCopy.Select(p => distributorJalrezaConfig.DistributorId + "." + p).ToList(), 
                        Paged = false
                    }).ConfigureAwait(false)).Items
                : new List<ArticleProductModel>();

            // Keeps only published articles, with distributor-product reason ids built from each
            // matched article product.
            var sourceRecommendations = articleProducts?
                .Where(a => publishedArticleIds.Contains(a.ArticleId))
                .Select(
                    a => new ArticleSourceRecommendationModel
                    {
                        ArticleId = a.ArticleId,
                        Reason = new ArticleRecommendationReasonModel()
                        {
                            Id = "distributors." + a.DistributorId +
                                 ".distributorproducts." + a.ProductId,
                            Type = ArticleRecommendationReasonEnum.ShoppingList
                        }
                    }).ToList();

            // Sends the list, possibly empty or null, as the recommendations for source
            // methylationprogramruns.{id}.
            var result = await articleRecommendationCommandHandler.HandleAsync(
                new ArticleRecommendationCommand<ArticleRecommendationChangeSourceRecommendationsRequest>(
                    new ArticleRecommendationIdentifier { AccountId = accountId },
                    new ArticleRecommendationChangeSourceRecommendationsRequest()
                    {
                        ClientId = methylationProgramRun.ClientId,
                        Source = new ArticleRecommendationSourceModel()
                        {
                            Id = "methylationprogramruns." + methylationProgramRun.Id,
                            LastModifiedDate = methylationProgramRunSummary.BlobLastModifiedDate.Value
                        },
                        SourceRecommendations = sourceRecommendations
                    })
            ).ConfigureAwait(false);

            // Adds this run's reported Added and Removed counts to the shared totals.
            batchResult.AddedRecommendations += result.Added;
            batchResult.RemovedRecommendations += result.Removed;
            
        }
    }
}
