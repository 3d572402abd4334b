/*
 * Runs article tag writes. Create reuses or renames a tag found by name, and only when no tag is
 * found does it insert a new one with a generated id. Count changes load the stored aggregate,
 * apply the new counts and save it. Lookups go through the query handler, and this class turns
 * that handler's not-found exception into null. Every write goes through the repository with the
 * command's user id.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Aggregate;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Models;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Queries;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Commands
{
    public class ArticleTagCommandHandler : IArticleTagCommandHandler
    {
        private readonly IArticleTagRepository articleTagRepository;
        private readonly IArticleTagIdGenerator articleTagIdGenerator;
        private readonly ArticleTag.Queries.IArticleTagQueryHandler articleTagQueryHandler;

        public ArticleTagCommandHandler(
            IArticleTagRepository articleTagRepository,
            IArticleTagIdGenerator articleTagIdGenerator,
            ArticleTag.Queries.IArticleTagQueryHandler articleTagQueryHandler)
        {
            this.articleTagRepository = articleTagRepository;
            this.articleTagIdGenerator = articleTagIdGenerator;
            this.articleTagQueryHandler = articleTagQueryHandler;
        }

        public async Task<ArticleTagModel> HandleAsync(ArticleTagCommand<ArticleTagCreateRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // The name is checked before any lookup, so a blank name never reaches the query
            // handler or the id generator.
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

            ArticleTagModel existingArticleTag = await FindByNameAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);

            if (existingArticleTag != null)
            {
                // Equality here is ordinal. An identical stored name returns the existing model
                // with no write, so repeating a create is harmless. A found tag whose name differs
                // in any character is renamed to the requested spelling and saved.
                if (existingArticleTag.Name == command.Request.Name)
                {
                    return existingArticleTag; // same result
                }
                else
                {
                    // update tag name
                    ZettaVision.CloudCore.Domain.AggregateWithMetadata<ArticleTagAggregate> aggregate = await articleTagRepository
                        .LoadAsync(new ArticleTagIdentifier(existingArticleTag.Id), cancellationToken).ConfigureAwait(false);

                    aggregate.Aggregate.Apply(new ArticleTagChangeNameRequest
                    {
                        Name = command.Request.Name
                    });

                    return await articleTagRepository.UpdateAsync(aggregate, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
                }
            }

            // The generated id is written into the command's own identifier, and the aggregate
            // constructor then reads it. An id is drawn only when no tag was found.
            command.Identifier.Id = await articleTagIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

            ArticleTagAggregate articleTagAggregate = new ArticleTagAggregate(command.Identifier, command.Request);

            return await articleTagRepository.InsertAsync(articleTagAggregate, command.CreatedByUserId, null, null, null, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Turns the ObjectNotFoundException that the name lookup throws when its pages run out
        /// into null, so create can branch on it. Other exceptions still propagate.
        /// </summary>
        private async Task<ArticleTagModel> FindByNameAsync(string name, CancellationToken cancellationToken)
        {
            try
            {
                return await articleTagQueryHandler.HandleAsync(new ArticleTagGetByNameQuery
                {
                    Name = name
                }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the tag by the command's identifier, replaces all three counts and saves it. No
        /// lookup by name happens here.
        /// </summary>
        public async Task<ArticleTagModel> HandleAsync(ArticleTagCommand<ArticleTagChangeCountsRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            ZettaVision.CloudCore.Domain.AggregateWithMetadata<ArticleTagAggregate> aggregate = await articleTagRepository
                .LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregate.Aggregate.Apply(command.Request);

            return await articleTagRepository.UpdateAsync(aggregate, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
        }
    }
}
