/*
 * Runs article commands against the stored aggregate and keeps article tag counts in step. Create
 * and change first check that the name is free and that every tag id exists, then build or load
 * the aggregate, apply the request and save it through the article repository; publish and
 * unpublish skip those checks. Each of these four then fills Published on the saved model with
 * ArticlePropertyCalculator and passes the model's tags and state to UpdateTagCountsAsync. Image
 * uploads go straight to the image repository, and product id changes are forwarded to the article
 * product command handler after the article is loaded.
 */
namespace Bratalor.Insights.Cloud.Domain.Article.Commands
{
    using System;
    using System.Linq;
    using Bratalor.Insights.Cloud.Domain.Article.Aggregate;
    using Bratalor.Insights.Cloud.Domain.Article.CalculatedProperties;
    using Bratalor.Insights.Cloud.Domain.Article.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.Article.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.Article.Models;
    using Bratalor.Insights.Cloud.Domain.Article.Queries;
    using Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands;
    using Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.ArticleTag.Commands;
    using Bratalor.Insights.Cloud.Domain.ArticleTag.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.ArticleTag.Models;
    using Bratalor.Insights.Cloud.Domain.ArticleTag.Queries;
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Exceptions;

    public class ArticleCommandHandler : IArticleCommandHandler
    {
        /* NOTE
         * This Service is being used as
         * a Composite service for Article
         * and ArticleProduct.
         * 
         * This is a temporary solution.
         * 
         * Ideally this command handler should ONLY
         * take commands and requests for Article
         * Aggregates.
         */
        private readonly IArticleImageRepository articleImageRepository;
        /// <summary>
        /// Both loads aggregates with their metadata and saves them, returning the stored
        /// ArticleModel.
        /// </summary>
        private readonly IArticleRepository articleRepository;
        private readonly IArticleQueryHandler articleQueryHandler;
        private readonly IArticleIdGenerator articleIdGenerator;
        /// <summary>
        /// Serves both the existence check on incoming tag ids and the count update after each
        /// save.
        /// </summary>
        private readonly IArticleTagQueryHandler articleTagQueryHandler;
        private readonly IArticleTagCommandHandler articleTagCommandHandler;
        private readonly IArticleProductCommandHandler articleProductCommandHandler;

        public ArticleCommandHandler(
            IArticleRepository articleRepository,
            IArticleImageRepository articleImageRepository,
            IArticleQueryHandler articleQueryHandler,
            IArticleIdGenerator articleIdGenerator,
            IArticleTagQueryHandler articleTagQueryHandler,
            IArticleTagCommandHandler articleTagCommandHandler,
            IArticleProductCommandHandler articleProductCommandHandler
            )
        {
            this.articleRepository = articleRepository;
            this.articleImageRepository = articleImageRepository;
            this.articleQueryHandler = articleQueryHandler;
            this.articleIdGenerator = articleIdGenerator;
            this.articleTagQueryHandler = articleTagQueryHandler;
            this.articleTagCommandHandler = articleTagCommandHandler;
            this.articleProductCommandHandler = articleProductCommandHandler;
        }

        public async System.Threading.Tasks.Task<ArticleModel> HandleAsync(ArticleCommand<ArticleCreateRequest> command, System.Threading.CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Both checks run before an id is requested or the article is inserted, so a rejected
            // request stops early.
            await this.ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            await this.ValidateArticleTagsAsync(command.Request.Tags, cancellationToken).ConfigureAwait(false);

            // The generated id is written into the command's identifier, which the aggregate
            // constructor then reads.
            command.Identifier.Id = await this.articleIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

            // Constructing the aggregate runs every setter check. Duplicate tags and length limits
            // are caught here, after the repository-backed checks above.
            var aggregate = new ArticleAggregate(command.Identifier, command.Request);

            var model = await this.articleRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            // Published must be set before UpdateTagCountsAsync, which uses it to choose the tag
            // count to update.
            ArticlePropertyCalculator.AddProperties(model);

            await this.UpdateTagCountsAsync(model.Tags, model.Published, model.Archived).ConfigureAwait(false);

            return model;
        }

        public async System.Threading.Tasks.Task<ArticleModel> HandleAsync(ArticleCommand<ArticleChangeRequest> command, System.Threading.CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Updates need an ETag, and checking it first rejects a request without one before any
            // lookup.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            await this.ValidateArticleTagsAsync(command.Request.Tags, cancellationToken).ConfigureAwait(false);

            var currentAggregateWithMetadata = await this.articleRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // A name equal to the current one, ignoring case, skips the uniqueness lookup, which
            // could otherwise find this same article and report the name as taken. Renaming Foo to
            // foo therefore passes.
            if (!string.Equals(currentAggregateWithMetadata.Aggregate.Name, command.Request.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                await this.ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            }

            // Apply may throw, for example when archiving a dated article, and the update below
            // then never runs.
            currentAggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await this.articleRepository
                .UpdateAsync(currentAggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            ArticlePropertyCalculator.AddProperties(model);

            await this.UpdateTagCountsAsync(model.Tags, model.Published, model.Archived).ConfigureAwait(false);

            return model;
        }

        public async System.Threading.Tasks.Task<ArticleModel> HandleAsync(ArticleCommand<ArticlePublishRequest> command, System.Threading.CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            // Publish and unpublish carry no name or tags, so only the state rules inside Apply
            // are checked.
            var currentAggregateWithMetadata = await this.articleRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            currentAggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await this.articleRepository
                .UpdateAsync(currentAggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            ArticlePropertyCalculator.AddProperties(model);

            // Counts follow the saved state, so a future publish date yields Published false and
            // the unpublished count is used.
            await this.UpdateTagCountsAsync(model.Tags, model.Published, model.Archived).ConfigureAwait(false);

            return model;
        }

        public async System.Threading.Tasks.Task<ArticleModel> HandleAsync(ArticleCommand<ArticleUnpublishRequest> command, System.Threading.CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var currentAggregateWithMetadata = await this.articleRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            currentAggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await this.articleRepository
                .UpdateAsync(currentAggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            ArticlePropertyCalculator.AddProperties(model);

            // After unpublishing, Published and Archived are both false, so each tag's unpublished
            // count is the one checked.
            await this.UpdateTagCountsAsync(model.Tags, model.Published, model.Archived).ConfigureAwait(false);

            return model;
        }

        public async System.Threading.Tasks.Task<ArticleImageUrlModel> HandleAsync(ArticleCommand<ArticleUploadImageRequest> command, System.Threading.CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // No article is loaded; the file goes straight to the image repository and its URL
            // model is returned.
            return await this.articleImageRepository.InsertAsync(command.Request.File, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Marks each tag as used by an article in the given state. A count of zero for that state
        /// is raised to one, while a non-zero count is left alone, so this method treats the counts
        /// as zero-or-one flags and never lowers them.
        /// </summary>
        private async System.Threading.Tasks.Task UpdateTagCountsAsync(System.Collections.Generic.IEnumerable<string> tagIds, bool published, bool archived)
        {
            if (tagIds == null || !tagIds.Any())
            {
                return;
            }

            // Duplicates are dropped so each tag is queried and updated once.
            tagIds = tagIds.Distinct();

            var result = await this.articleTagQueryHandler.HandleAsync(
                new ArticleTagGetAllQuery
                {
                    Paged = false,
                    Ids = tagIds
                })
                .ConfigureAwait(false);

            var tags = result.Items;

            if (tags == null || !tags.Any())
            {
                return;
            }

            // NOTE This is not actually conccurant safe at all
            // One possible solution is to move that to a
            // change feed and do it asynchronously.
            // That feed would be processing the changes one-by-one
            // and we wouldn't have any conccurancy issues.
            foreach (var tag in tags)
            {
                // Only update when the relevant count is 0
                if (this.GetTagCount(tag, published, archived) != 0)
                {
                    continue;
                }

                // Copies all three current counts so that only the chosen one changes. For
                // example, PublishedCount 0 and UnpublishedCount 3 on a published article become 1
                // and 3.
                var request = new ArticleTagChangeCountsRequest
                {
                    PublishedCount = tag.PublishedCount,
                    UnpublishedCount = tag.UnpublishedCount,
                    ArchivedCount = tag.ArchivedCount,
                };

                // Published is checked before archived, the same order as GetTagCount, which has
                // already thrown if both were true.
                if (published)
                {
                    request.PublishedCount = 1;
                }
                else if (archived)
                {
                    request.ArchivedCount = 1;
                }
                else
                {
                    request.UnpublishedCount = 1;
                }

                try
                {
                    // The tag's ETag goes into the identifier, so a tag changed since the query is
                    // rejected with the exception caught below. No user id is passed.
                    await this.articleTagCommandHandler.HandleAsync(
                        new ArticleTagCommand<ArticleTagChangeCountsRequest>(
                            new ArticleTagIdentifier(tag.Id, tag.ETag),
                            request,
                            null)
                        ).ConfigureAwait(false);
                }
                catch (OptimisticConcurrencyException)
                {
                    // Indicates another process modified the tag. Ignore for now.
                }
            }
        }

        /// <summary>
        /// Picks the count that matches the article's state. An article that is neither published
        /// nor archived maps to the unpublished count.
        /// </summary>
        private int GetTagCount(ArticleTagModel tag, bool published, bool archived)
        {
            if (published && archived)
            {
                throw new InvalidOperationException("An article cannot be both archived and published at the same time.");
            }

            if (published)
            {
                return tag.PublishedCount;
            }

            if (archived)
            {
                return tag.ArchivedCount;
            }

            return tag.UnpublishedCount;
        }

        /// <summary>
        /// Succeeds only when the name lookup fails with ObjectNotFoundException. A found article
        /// leads to the in-use error.
        /// </summary>
        private async System.Threading.Tasks.Task ValidateNameIsNotInUseAsync(string name, System.Threading.CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(name, nameof(name));

            try
            {
                await this.articleQueryHandler
                    .HandleAsync(
                        new ArticleGetByNameQuery
                        {
                            Name = name
                        })
                    .ConfigureAwait(false);

                // This is thrown inside the try, but the catch handles only
                // ObjectNotFoundException, so the error reaches the caller.
                throw new InvalidOperationException($"Name '{name}' is already in use");
            }
            catch (ObjectNotFoundException)
            {
                // This is ok
            }
        }

        /// <summary>
        /// Throws ObjectNotFoundException for the first requested id that the tag query does not
        /// return; ids a and b with only a returned fail on b. Null or empty lists pass.
        /// </summary>
        private async System.Threading.Tasks.Task ValidateArticleTagsAsync(System.Collections.Generic.IEnumerable<string> articleTagIds, System.Threading.CancellationToken cancellationToken)
        {
            if (articleTagIds == null || !articleTagIds.Any())
            {
                return;
            }

            var result = await this.articleTagQueryHandler.HandleAsync(
                new ArticleTagGetAllQuery
                {
                    Ids = articleTagIds,
                    Paged = false,
                }).ConfigureAwait(false);

            // Gives a quick membership check for each requested id. Matching is ordinal and
            // case-sensitive.
            var validArticleTagIds = new System.Collections.Generic.HashSet<string>();

            if (result.Items != null && result.Items.Any())
            {
                validArticleTagIds.UnionWith(result.Items.Select(t => t.Id));
            }

            foreach (var tagId in articleTagIds)
            {
                if (!validArticleTagIds.Contains(tagId))
                {
                    throw new ObjectNotFoundException($"Article Tag {tagId} not found.");
                }
            }
        }

        /// <summary>
        /// Replaces the article's product ids by sending a command to the article product handler,
        /// with cancellation passed to both calls. The loaded aggregate is not used afterwards:
        /// only the article id, the request's product ids and the user id are forwarded, with a new
        /// empty ArticleProductIdentifier.
        /// </summary>
        public async System.Threading.Tasks.Task HandleAsync(ArticleCommand<ArticleChangeProductIdsRequest> command, System.Threading.CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Confirm it is found
            var currentAggregateWithMetadata = await this.articleRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Set
            await this.articleProductCommandHandler.HandleAsync(
                new ArticleProduct.Commands.ArticleProductCommand<ArticleProductChangeArticleDistributorProductsRequest>(
                    new ArticleProduct.Commands.ArticleProductIdentifier(),
                    new ArticleProductChangeArticleDistributorProductsRequest
                    {
                        ArticleId = command.Identifier.Id,
                        ProductIds = command.Request.ProductIds,
                    },
                    command.CreatedByUserId),
                cancellationToken
            ).ConfigureAwait(false);
        }
    }
}
