/*
 * Recalculates, for every article tag, how many articles that tag is on as published, archived or
 * unpublished, and stores the new counts. Creating a run reads the last orchestration to pick a
 * modified-date cutoff, and the repository stores it in the run's input. Processing uses that
 * cutoff only to check whether any article changed; if one did, it pages through every article to
 * build counts per tag id, then pages through every stored tag and writes counts that differ.
 * Rewind and terminate requests go straight to the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Article.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Models;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Commands
{
    public class ArticleTagCountOrchestrationCommandHandler : IArticleTagCountOrchestrationCommandHandler
    {
        /// <summary>
        /// Dependencies are set once in the constructor and shared by every handler method below.
        /// </summary>
        private readonly IArticleTagCountOrchestrationRepository articleTagCountOrchestrationRepository;
        private readonly ArticleTagCountOrchestration.Queries.IArticleTagCountOrchestrationQueryHandler articleTagCountOrchestrationQueryHandler;
        private readonly ArticleTag.Commands.IArticleTagCommandHandler articleTagCommandHandler;
        private readonly ArticleTag.Queries.IArticleTagQueryHandler articleTagQueryHandler;
        private readonly Article.Queries.IArticleQueryHandler articleQueryHandler;

        public ArticleTagCountOrchestrationCommandHandler(IArticleTagCountOrchestrationRepository articleTagCountOrchestrationRepository, ArticleTagCountOrchestration.Queries.IArticleTagCountOrchestrationQueryHandler articleTagCountOrchestrationQueryHandler, ArticleTag.Commands.IArticleTagCommandHandler articleTagCommandHandler, ArticleTag.Queries.IArticleTagQueryHandler articleTagQueryHandler, Article.Queries.IArticleQueryHandler articleQueryHandler)
        {
            this.articleTagCountOrchestrationRepository = articleTagCountOrchestrationRepository;
            this.articleTagCountOrchestrationQueryHandler = articleTagCountOrchestrationQueryHandler;
            this.articleTagCommandHandler = articleTagCommandHandler;
            this.articleTagQueryHandler = articleTagQueryHandler;
            this.articleQueryHandler = articleQueryHandler;
        }

        /// <summary>
        /// Builds the input for a new run and hands it to the repository, which creates the
        /// orchestration.
        /// </summary>
        public async Task<ArticleTagCountOrchestrationModel> HandleAsync(ArticleTagCountOrchestrationCommand<OrchestrationCreateRequest<ArticleTagCountOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
        {
            DateTime? cutoff = null;
            // Fills in a default input on the command itself, so a request without input gets the
            // default FullScan value and no null reference on the next line.
            if (command.Request.Input == null)
            {
                command.Request.Input = new ArticleTagCountOrchestrationCreateInputModel();
            }
            // A full scan leaves the cutoff null; otherwise the cutoff comes from the previous
            // run.
            if (!command.Request.Input.FullScan)
            {
                cutoff = await this.GetCutoffForNextRunAsync(cancellationToken).ConfigureAwait(false);
            }

            ArticleTagCountOrchestrationInputModel input = new ArticleTagCountOrchestrationInputModel
            {
                Cutoff = cutoff
            };

            return await this.articleTagCountOrchestrationRepository.CreateAsync(input, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Forwards the orchestration identifier and the request's reason to the repository
        /// unchanged.
        /// </summary>
        public async Task<ArticleTagCountOrchestrationModel> HandleAsync(ArticleTagCountOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            return await this.articleTagCountOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Forwards the orchestration identifier and the request's reason to the repository
        /// unchanged.
        /// </summary>
        public async Task<ArticleTagCountOrchestrationModel> HandleAsync(ArticleTagCountOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            return await this.articleTagCountOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the cutoff for next run.
        /// </summary>
        /// <remarks>
        /// A new run picks up where the previous run stopped.
        /// </remarks>
        private async Task<DateTime?> GetCutoffForNextRunAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // Fetches the most recent orchestration; if none exists the catch below returns
                // null.
                ArticleTagCountOrchestrationModel lastOrchestration = await this.articleTagCountOrchestrationQueryHandler.HandleAsync(new OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false);

                // When the last run did not complete, its own cutoff is reused, so articles it may
                // have missed are checked again; a missing input gives null.
                if (lastOrchestration.Status != OrchestrationStatusEnum.Completed)
                {
                    return lastOrchestration.Input?.Cutoff;
                }

                // After a completed run, the cutoff is 30 minutes before its run date: a run dated
                // 10:00 gives a cutoff of 09:30, so the next check overlaps the end of that run.
                return lastOrchestration.Progress.RunDate.AddMinutes(-30);
            }
            catch (ObjectNotFoundException)
            {
                // With no earlier orchestration there is no cutoff.
                return null;
            }
        }

        public async Task<ArticleTagCountOrchestrationProcessResultModel> HandleAsync(ArticleTagCountOrchestrationCommand<ArticleTagCountOrchestrationProcessRequest> command, CancellationToken cancellationToken = default)
        {
            ArticleTagCountOrchestrationProcessResultModel processResult = new ArticleTagCountOrchestrationProcessResultModel();

            ArticleTagCountOrchestrationInputModel input = command.Request.Input;

            // Check if there is anything to process before starting the actual process.

            ArticleGetAllQuery countQuery = new ArticleGetAllQuery();
            // Only articles modified on or after the cutoff are looked for here.
            countQuery.LastModifiedOnOrAfter = input.Cutoff;
            // One item is enough to learn whether anything changed, so the page size is 1.
            countQuery.PageParameters = new PageParametersModel
            {
                ContinuationToken = null,
                MaxItemCount = 1
            };
            var countResult = await articleQueryHandler.HandleAsync(countQuery, cancellationToken).ConfigureAwait(false);

            // With no changed article the result is returned with no tags updated.
            if (countResult.Items.Count() == 0)
            {
                return processResult;
            }

            // The recount itself ignores the cutoff and covers every article, because the stored
            // counts are replaced, not adjusted.
            await ProcessAsync(processResult, cancellationToken).ConfigureAwait(false);

            return processResult;
        }

        private async Task ProcessAsync(ArticleTagCountOrchestrationProcessResultModel processResult, CancellationToken cancellationToken)
        {
            string continuationToken = null;
            // Keyed by tag id; only tags found on at least one article get an entry.
            Dictionary<string, ArticleTagChangeCountsRequest> calculatedTagCounts = new Dictionary<string, ArticleTagChangeCountsRequest>();

            // Iterate through all the articles to calculate the tags counts.
            do
            {
                // Reads articles 100 at a time until the reader returns no continuation token.
                var result = await articleQueryHandler.HandleAsync(
                    new ArticleGetAllQuery
                    {
                        PageParameters = new PageParametersModel
                        {
                            ContinuationToken = continuationToken,
                            MaxItemCount = 100
                        }
                    }, cancellationToken).ConfigureAwait(false);

                if (result != null && result.Items.Any())
                {
                    foreach (var article in result.Items)
                    {
                        if (article.Tags != null && article.Tags.Any())
                        {
                            // Each article adds exactly one to each distinct tag it carries.
                            this.CalculateTagsCountAsync(calculatedTagCounts, article.Tags, article.Published, article.Archived);
                        }
                    }
                }

                continuationToken = result.ContinuationToken;
            }
            while (continuationToken != null);

            // Iterate through all the article tags to update with the calculated count.
            await this.UpdateTagsCountAsync(calculatedTagCounts, processResult, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs synchronously and only updates the shared dictionary passed in.
        /// </summary>
        private void CalculateTagsCountAsync(Dictionary<string, ArticleTagChangeCountsRequest> calculatedTagCounts, IEnumerable<string> tagIds, bool published, bool archived)
        {
            if (tagIds == null || !tagIds.Any())
            {
                return;
            }

            // Throws instead of choosing a bucket; nothing in the calling chain catches it, so one
            // such article stops the whole run.
            if (published && archived)
            {
                throw new InvalidOperationException("An article cannot be both archived and published at the same time.");
            }

            // Removes repeats so an article listing a tag twice still counts once for it: tags a,
            // a, b on a published article add one published to a and one to b.
            tagIds = tagIds.Distinct();

            foreach (var tagId in tagIds)
            {
                if (!calculatedTagCounts.ContainsKey(tagId))
                {
                    calculatedTagCounts.Add(tagId, new ArticleTagChangeCountsRequest());
                }

                var articleTagCounts = calculatedTagCounts[tagId];

                // Published takes precedence, then archived; an article that is neither counts as
                // unpublished.
                if (published)
                {
                    articleTagCounts.PublishedCount++;
                }
                else if (archived)
                {
                    articleTagCounts.ArchivedCount++;
                }
                else
                {
                    articleTagCounts.UnpublishedCount++;
                }

                // Writing the entry back keeps the increment even if the request type is a value
                // type, where the local would be a copy.
                calculatedTagCounts[tagId] = articleTagCounts;
            }
        }

        /// <summary>
        /// Walks the stored tags, not the dictionary, so a tag id seen on articles but absent from
        /// the tag store is never written.
        /// </summary>
        private async Task UpdateTagsCountAsync(Dictionary<string, ArticleTagChangeCountsRequest> articleTagsChangeCount, ArticleTagCountOrchestrationProcessResultModel processResult, CancellationToken cancellationToken)
        {
            string continuationToken = null;

            do
            {
                // Get all the existing tags to reset the removed tags count
                var result = await articleTagQueryHandler.HandleAsync(new ArticleTagGetAllQuery
                {
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (result != null && result.Items.Any())
                {
                    foreach (var articleTag in result.Items)
                    {
                        if (!articleTagsChangeCount.ContainsKey(articleTag.Id))
                        {
                            // A stored tag on no article gets a fresh request, which resets its
                            // counts.
                            await UpdateTagCountAsync(articleTag, new ArticleTagChangeCountsRequest(), processResult, cancellationToken).ConfigureAwait(false);
                        }
                        else
                        {
                            await UpdateTagCountAsync(articleTag, articleTagsChangeCount[articleTag.Id], processResult, cancellationToken).ConfigureAwait(false);
                        }
                    }
                }

                continuationToken = result.ContinuationToken;
            }
            while (continuationToken != null);
        }

        /// <summary>
        /// True when any of the three stored counts differs from the calculated one.
        /// </summary>
        private bool HasTagCountChanged(ArticleTagModel articleTag, ArticleTagChangeCountsRequest calculatedTagCount)
        {
            if (articleTag.PublishedCount != calculatedTagCount.PublishedCount || articleTag.UnpublishedCount != calculatedTagCount.UnpublishedCount || articleTag.ArchivedCount != calculatedTagCount.ArchivedCount)
            {
                return true;
            }

            return false;
        }

        private async Task UpdateTagCountAsync(ArticleTagModel tag, ArticleTagChangeCountsRequest changeCountsRequest, ArticleTagCountOrchestrationProcessResultModel processResult, CancellationToken cancellationToken)
        {
            // Unchanged tags are skipped, so they cause no write and do not raise Updated.
            if (!HasTagCountChanged(tag, changeCountsRequest))
            {
                return;
            }

            try
            {
                // The identifier carries the ETag read in this page, tying the write to that
                // version of the tag.
                await this.articleTagCommandHandler.HandleAsync(new ArticleTagCommand<ArticleTagChangeCountsRequest>(new ArticleTagIdentifier(tag.Id, tag.ETag), changeCountsRequest, null), cancellationToken).ConfigureAwait(false);
                // Updated counts only writes that succeeded.
                processResult.Updated++;
            }
            catch (OptimisticConcurrencyException)
            {
                // IGNORE.
            }
        }
    }
}
