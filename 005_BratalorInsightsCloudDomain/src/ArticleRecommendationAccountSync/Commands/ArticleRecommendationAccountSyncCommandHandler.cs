/*
 * Runs the sync's commands against its repository. The create command builds a new aggregate and
 * inserts it. The completed, error and start-update commands each load the aggregate, apply the
 * request to it in memory and then update it, and only the update call stores the change. Each
 * handler returns the model that the repository gives back.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Aggregate;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Commands
{
    public class ArticleRecommendationAccountSyncCommandHandler : IArticleRecommendationAccountSyncCommandHandler
    {
        private readonly IArticleRecommendationAccountSyncRepository articleRecommendationAccountSyncRepository;

        public ArticleRecommendationAccountSyncCommandHandler(IArticleRecommendationAccountSyncRepository articleRecommendationAccountSyncRepository) =>
            this.articleRecommendationAccountSyncRepository = articleRecommendationAccountSyncRepository;

        public async Task<ArticleRecommendationAccountSyncModel> HandleAsync(
            ArticleRecommendationAccountSyncCommand<ArticleRecommendationAccountSyncCreateRequest> command,
            CancellationToken cancellationToken = default)
        {
            var aggregate = new ArticleRecommendationAccountSyncAggregate(command.Identifier, command.Request);
            // Stores the new aggregate, already in Running state, with the command's user id. The
            // other three arguments are passed as null.
            return await articleRecommendationAccountSyncRepository.InsertAsync(aggregate, command.CreatedByUserId, null, null, null, cancellationToken).ConfigureAwait(false);
        }

        public async Task<ArticleRecommendationAccountSyncModel> HandleAsync(
            ArticleRecommendationAccountSyncCommand<RunCompletedRequest> command,
            CancellationToken cancellationToken = default)
        {
            // LoadAsync returns a wrapper whose Aggregate property holds the aggregate. The
            // wrapper itself, not the inner aggregate, is what gets passed to UpdateAsync.
            var aggregate = await articleRecommendationAccountSyncRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Apply only changes the in-memory state, so without the UpdateAsync call below the
            // completion would not be stored.
            aggregate.Aggregate.Apply(command.Request);
            return await articleRecommendationAccountSyncRepository.UpdateAsync(aggregate, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
        }

        public async Task<ArticleRecommendationAccountSyncModel> HandleAsync(
            ArticleRecommendationAccountSyncCommand<RunErrorRequest> command,
            CancellationToken cancellationToken = default)
        {
            var aggregate = await articleRecommendationAccountSyncRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Records the request's error text and marks the run as Error before the update stores
            // it.
            aggregate.Aggregate.Apply(command.Request);
            return await articleRecommendationAccountSyncRepository.UpdateAsync(aggregate, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
        }

        public async Task<ArticleRecommendationAccountSyncModel> HandleAsync(
            ArticleRecommendationAccountSyncCommand<ArticleRecommendationAccountSyncStartUpdateRequest> command,
            CancellationToken cancellationToken = default)
        {
            var aggregate = await articleRecommendationAccountSyncRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // A restart resets RunDate, Duration and Error but keeps LastCompletedRunDate from the
            // last completed run.
            aggregate.Aggregate.Apply(command.Request);
            return await articleRecommendationAccountSyncRepository.UpdateAsync(aggregate, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
        }
    }
}
