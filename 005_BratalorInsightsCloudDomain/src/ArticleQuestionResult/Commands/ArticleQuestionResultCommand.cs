/*
 * Creates, removes and bulk-reconciles records that link one question result to one article, each
 * keyed by a composite of question id, result and article id. The create handler validates the
 * question result and the article unless the request marks validation as done, builds the
 * composite id, and inserts an aggregate through the repository. The change handler reads the
 * current links for a question and result, diffs them against the requested article ids, checks
 * every new id with chunked, paged article lookups, and then calls back into the create and remove
 * handlers once per id. QuestionResultValidator decides whether a result fits its question and
 * option group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Bratalor.Address.Domain.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Models;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Queries;
using Bratalor.Insights.Cloud.Domain.Article.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using Bratalor.Insights.Cloud.Domain.Article.Queries;
using Bratalor.Insights.Cloud.Domain.Question.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using Bratalor.Insights.Cloud.Domain.Question.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands
{
    /// <summary>
    /// Generic command wrapper that binds an ArticleQuestionResultIdentifier to a request type; the
    /// handler overloads are chosen by the request type T.
    /// </summary>
    public class ArticleQuestionResultCommand<T> : AggregateCommand<ArticleQuestionResultIdentifier, T> where T : IArticleQuestionResultRequest
    {
        public ArticleQuestionResultCommand(ArticleQuestionResultIdentifier identifier, T request, string userId) : base(identifier, request, userId)
        {
        }

    }

    /// <summary>
    /// Holds only injected dependencies; the change handler goes through this class's own create
    /// and remove overloads rather than calling the repository directly.
    /// </summary>
    public class ArticleQuestionResultCommandHandler : IArticleQuestionResultCommandHandler
    {
        private readonly IArticleQuestionResultRepository articleQuestionResultRepository;
        private readonly IArticleQuestionResultQueryHandler articleQuestionResultQueryHandler;
        private readonly IArticleReader articleReader;
        private readonly IQuestionReader questionReader;
        private readonly IQuestionOptionGroupReader questionOptionGroupReader;

        public ArticleQuestionResultCommandHandler(
            IArticleQuestionResultRepository articleQuestionResultRepository,
            IArticleQuestionResultQueryHandler articleQuestionResultQueryHandler,
            IArticleReader articleReader, IQuestionReader questionReader,
            IQuestionOptionGroupReader questionOptionGroupReader)
        {
            this.articleQuestionResultRepository = articleQuestionResultRepository;
            this.articleQuestionResultQueryHandler = articleQuestionResultQueryHandler;
            this.articleReader = articleReader;
            this.questionReader = questionReader;
            this.questionOptionGroupReader = questionOptionGroupReader;
        }

        /// <summary>
        /// Inserts one link and returns the repository's model; whatever Id the incoming identifier
        /// holds is overwritten, so callers can pass an empty identifier.
        /// </summary>
        public async Task<ArticleQuestionResultModel> HandleAsync(ArticleQuestionResultCommand<ArticleQuestionResultCreateRequest> command, CancellationToken cancellationToken = default)
        {
            // The change handler sets IsValidationCompleted after it has checked the question and
            // all articles in bulk, which skips these per-record lookups; other requests leave it
            // false and are checked here, question first, so a bad question throws before the
            // article is read.
            if (!command.Request.IsValidationCompleted)
            {
                await ValidateQuestionResultAsync(command.Request.QuestionId, command.Request.Result, cancellationToken).ConfigureAwait(false);
                await ValidateArticleIdAsync(command.Request.ArticleId, cancellationToken).ConfigureAwait(false);
            }

            // Example: QuestionId "q1", Result "yes" and ArticleId "a7" give "q1.yes..a7"; the
            // removal path in the change handler builds the same string, so the two formats must
            // stay identical.
            command.Identifier.Id = $"{command.Request.QuestionId}.{command.Request.Result}..{command.Request.ArticleId}";

            var aggregate = new Aggregate.ArticleQuestionResultAggregate(command.Identifier, command.Request);

            return await articleQuestionResultRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes by the command's identifier alone because the request carries no data, so the
        /// caller must already have set Identifier.Id to the composite key.
        /// </summary>
        public async Task HandleAsync(ArticleQuestionResultCommand<ArticleQuestionResultRemoveRequest> command, CancellationToken cancellationToken = default)
        {
            await articleQuestionResultRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The only check is the reader call itself; this method adds no condition of its own.
        /// </summary>
        private async Task ValidateArticleIdAsync(string requestArticleId, CancellationToken cancellationToken = default)
        {
            // don't care about the result
            await articleReader.HandleAsync(new ArticleGetByIdQuery { Id = requestArticleId }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Confirms that every id in articleIds names an existing article, throwing
        /// ObjectNotFoundException for the first missing id in chunk order.
        /// </summary>
        private async Task ValidateArticleQuestionResultArticleIdsAsync(IEnumerable<string> articleIds, CancellationToken cancellationToken = default)
        {
            if (articleIds == null || !articleIds.Any())
            {
                // there are no ArticleIds so let's consider it all valid
                return;
            }

            // go through the articleIds in chunks of 100
            var chunkedIds = articleIds.ChunkBy(100);
            // Each chunk gets its own continuation token and found-id set, and its ids are checked
            // as soon as that chunk has been read to the end.
            foreach (var chunk in chunkedIds)
            {
                // start with null for the first continuation Token for the article query which will 
                // deviate from this value inside the while loop following
                string articleContinuationToken = null;

                // use a HashSet to collect all of the Id found in one look up
                var idHashSet = new HashSet<string>();

                // Exits only when the reader returns a null continuation token; although a page
                // may hold up to 1000 items, more than a chunk's 100 ids, the loop still follows
                // any token it is given.
                while (true)
                {
                    // query the articles for their valid Ids in the list of article Ids being verified
                    var articlePagedResult = await articleReader.HandleAsync(new ArticleGetAllQuery
                    {
                        Ids = chunk,
                        PageParameters = new PageParametersModel
                        {
                            ContinuationToken = articleContinuationToken,
                            MaxItemCount = 1000
                        }
                    }, cancellationToken).ConfigureAwait(false);

                    // Null or empty Items are tolerated: the page adds nothing, and the token
                    // check below still runs.
                    if (articlePagedResult.Items != null && articlePagedResult.Items.Any())
                    {
                        // add the Ids for found articles to the idHashSet
                        idHashSet.UnionWith(articlePagedResult.Items.Select(i => i.Id));
                    }

                    if (articlePagedResult.ContinuationToken == null)
                    {
                        // there are no more articles to look through
                        break;
                    }

                    // set the articleContinuationToken and continue the look up
                    articleContinuationToken = articlePagedResult.ContinuationToken;
                }

                // verify that all of the ids in the chunk exist in the idHashSet
                foreach (var chunkId in chunk)
                {
                    // Example: for chunk [a1, a2] where only a1 came back, this throws "Article a2
                    // not found".
                    if (!idHashSet.Contains(chunkId))
                    {
                        throw new ObjectNotFoundException($"Article {chunkId} not found");
                    }
                }
            }
        }

        /// <summary>
        /// Makes the stored article ids for one question and result match the request exactly: it
        /// adds the missing ones, deletes the extra ones and leaves the shared ones untouched. A
        /// null or empty ArticleIds list removes every existing link.
        /// </summary>
        public async Task HandleAsync(ArticleQuestionResultCommand<ArticleQuestionResultChangeArticleIdsRequest> command, CancellationToken cancellationToken = default)
        {

            // Checked here so that failures name the request properties before any question lookup
            // runs.
            RequiredStringValidator.Validate(command.Request.QuestionId, nameof(command.Request.QuestionId));
            RequiredStringValidator.Validate(command.Request.Result, nameof(command.Request.Result));

            // Validate the question parts of the command: QuestionId and Result.
            await ValidateQuestionResultAsync(command.Request.QuestionId, command.Request.Result, cancellationToken).ConfigureAwait(false);

            // look through existing ArticleIds the question and result have
            var questionAnswers = await articleQuestionResultQueryHandler.HandleAsync(new ArticleQuestionResultGetAllQuery
            {
                QuestionId = command.Request.QuestionId,
                Result = command.Request.Result,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            // When Items is null, originalArticleIds is null and is treated below as an empty set.
            var originalArticleIds = questionAnswers.Items?.Select(v => v.ArticleId).ToList();

            // Empty or duplicate ids are rejected before any write, so a bad list changes nothing.
            if (command.Request.ArticleIds != null && command.Request.ArticleIds.Any())
            {
                // verify ArticleIds does not cotain empty values
                if (command.Request.ArticleIds.Any(string.IsNullOrEmpty))
                {
                    throw new InvalidOperationException($"{nameof(ArticleQuestionResultChangeArticleIdsRequest.ArticleIds)} entries cannot be empty");
                }

                // verfiy ArticleIds does not contain duplicates
                if (command.Request.ArticleIds.Distinct().Count() != command.Request.ArticleIds.Count())
                {
                    throw new InvalidOperationException($"{nameof(ArticleQuestionResultChangeArticleIdsRequest.ArticleIds)} must be unique");
                }
            }

            // Four sets are built: addedIds and removedIds start as copies and are trimmed by
            // ExceptWith, while originalIdSet and requestSet stay intact as the sets being
            // subtracted.
            var addedIds = command.Request.ArticleIds == null
                ? new HashSet<string>()
                : new HashSet<string>(command.Request.ArticleIds);

            var originalIdSet = originalArticleIds == null
                ? new HashSet<string>()
                : new HashSet<string>(originalArticleIds);

            var removedIds = originalArticleIds == null
                ? new HashSet<string>()
                : new HashSet<string>(originalArticleIds);

            var requestSet = command.Request.ArticleIds == null
                ? new HashSet<string>()
                : new HashSet<string>(command.Request.ArticleIds);

            // From the request IDs remove what is in the maintained article IDs. This will leave
            // us just the items that we need to look at processing
            addedIds.ExceptWith(originalIdSet);

            // From the maintained article IDs remove the IDs in the request. This leaves
            // the IDs that are no longer in the request.
            removedIds.ExceptWith(requestSet);

            // Example: stored {a1, a2} and requested {a2, a3} give addedIds {a3} and removedIds
            // {a1}, and a2 is kept as is.
            if (addedIds.Any())
            {
                // there are items to add so verify their ArticleIds
                await ValidateArticleQuestionResultArticleIdsAsync(addedIds, cancellationToken).ConfigureAwait(false);

                // All new ids are validated before the first insert, and the inserts run one at a
                // time with IsValidationCompleted set so the create handler skips its own lookups.
                // If an insert fails midway, earlier inserts stay in place and no removals run.
                foreach (var articleId in addedIds)
                {
                    // add the record
                    await this.HandleAsync(new ArticleQuestionResultCommand<ArticleQuestionResultCreateRequest>(new ArticleQuestionResultIdentifier(), new ArticleQuestionResultCreateRequest
                    {
                        QuestionId = command.Request.QuestionId,
                        Result = command.Request.Result,
                        ArticleId = articleId,
                        IsValidationCompleted = true
                    }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
                }
            }

            // Removals run only after every insert has succeeded.
            if (removedIds.Any())
            {
                // there are items to remove that are no longer there
                foreach (var removedArticleId in removedIds)
                {
                    // use the request to create an Aggregate Identifier
                    var betterRequest = new ArticleQuestionResultCreateRequest()
                    {
                        QuestionId = command.Request.QuestionId,
                        Result = command.Request.Result,
                        ArticleId = removedArticleId
                    };

                        // remove the record
                    var internalCommand = new ArticleQuestionResultCommand<ArticleQuestionResultRemoveRequest>
                        (new ArticleQuestionResultIdentifier(), new ArticleQuestionResultRemoveRequest(),
                            command.CreatedByUserId);
                    // Uses the same composite key format as the create handler, so the delete
                    // targets the record that create inserted.
                    internalCommand.Identifier.Id =
                        $"{betterRequest.QuestionId}.{betterRequest.Result}..{betterRequest.ArticleId}";
                    await this.HandleAsync(internalCommand, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Requires both strings, loads the question, loads its option group only when
        /// QuestionOptionGroupId is non-null, then leaves the decision on the result to
        /// QuestionResultValidator.
        /// </summary>
        private async Task ValidateQuestionResultAsync(string questionId, string result, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(questionId, nameof(questionId));
            RequiredStringValidator.Validate(result, nameof(result));

            var question = await questionReader.HandleAsync(new QuestionGetByIdQuery { Id = questionId }, cancellationToken).ConfigureAwait(false);

            QuestionOptionGroupModel questionOptionGroup = null;

            // A question without an option group passes null to the validator.
            if (question.QuestionOptionGroupId != null)
            {
                questionOptionGroup = await questionOptionGroupReader.HandleAsync(new QuestionOptionGroupGetByIdQuery { Id = question.QuestionOptionGroupId }, cancellationToken).ConfigureAwait(false);
            }

            QuestionResultValidator.ValidateQuestionResult(result, question, questionOptionGroup);
        }
    }
}
