/*
 * Answers the two sync queries by passing each one straight to the reader and awaiting its result,
 * with no filtering or mapping of its own. The by-id query returns one model, and the get-all
 * query returns a paged result.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Queries
{
    public class ArticleRecommendationAccountSyncQueryHandler : IArticleRecommendationAccountSyncQueryHandler
    {
        private readonly IArticleRecommendationAccountSyncReader articleRecommendationAccountSyncReader;

        public ArticleRecommendationAccountSyncQueryHandler(
            IArticleRecommendationAccountSyncReader articleRecommendationAccountSyncReader) =>
            this.articleRecommendationAccountSyncReader = articleRecommendationAccountSyncReader;

        /// <summary>
        /// ConfigureAwait(false) means the code after the await does not resume on the caller's
        /// synchronization context.
        /// </summary>
        public async Task<ArticleRecommendationAccountSyncModel> HandleAsync(
            ArticleRecommendationAccountSyncGetByIdQuery query,
            CancellationToken cancellationToken = default) =>
            await articleRecommendationAccountSyncReader.HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);

        /// <summary>
        /// The get-all query carries no page parameters, so the reader decides how the result is
        /// paged.
        /// </summary>
        public async Task<PagedResult<ArticleRecommendationAccountSyncModel>> HandleAsync(
            ArticleRecommendationAccountSyncGetAllQuery query,
            CancellationToken cancellationToken = default) =>
            await articleRecommendationAccountSyncReader.HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);
    }
}
