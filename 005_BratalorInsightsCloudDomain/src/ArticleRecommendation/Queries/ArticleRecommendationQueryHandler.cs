using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Queries
{
    /// <summary>
    /// Represents the query handler for <see cref="ArticleRecommendation"/>.
    /// </summary>
    public class ArticleRecommendationQueryHandler : IArticleRecommendationQueryHandler
    {
        /// <summary>
        /// All reads are delegated to this reader. The handler only validates input and drives
        /// paging.
        /// </summary>
        private readonly IArticleRecommendationReader articleRecommendationReader;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArticleRecommendationQueryHandler"/> class.
        /// </summary>
        /// <param name="articleRecommendationReader">The article recommendation reader.</param>
        public ArticleRecommendationQueryHandler(IArticleRecommendationReader articleRecommendationReader)
        {
            this.articleRecommendationReader = articleRecommendationReader;
        }

        /// <summary>
        /// Gets a <see cref="ArticleRecommendationModel"/> with the specified <paramref name="query"/> asynchronously.
        /// </summary>
        /// <param name="query">The query with the data to retrieve the <see cref="ArticleRecommendationModel"/> asynchronously.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The <see cref="ArticleRecommendationModel"/>.</returns>
        public async Task<ArticleRecommendationModel> HandleAsync(ArticleRecommendationGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // Both ids are required. Recommendations are looked up within an account, so the id
            // alone is not enough.
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            ArticleRecommendationModel result = await this.articleRecommendationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Gets all pages of the <see cref="ArticleRecommendationModel"/> with the specified <paramref name="query"/> asynchronously.
        /// </summary>
        /// <param name="query">The query with the data to retrieve the <see cref="ArticleRecommendationModel"/> asynchronously.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The <see cref="PagedResult{ArticleRecommendationModel}"/>.</returns>
        public async Task<PagedResult<ArticleRecommendationModel>> HandleAsync(ArticleRecommendationGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // Every recommendation query is scoped to an account, so an account id is always
            // required.
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

            // Paged queries return the single page the caller asked for, together with its
            // continuation token.
            if (query.Paged)
            {
                var result = await this.articleRecommendationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                return result;
            }
            else
            {
                var items = await this.GetAllAsync(query, cancellationToken).ConfigureAwait(false);

                // The null continuation token tells the caller that the result holds everything. A
                // null list from the collector becomes an empty list.
                return new PagedResult<ArticleRecommendationModel>()
                {
                    ContinuationToken = null,
                    Items = items ?? new List<ArticleRecommendationModel>()
                };
            }
        }


        /// <summary>
        /// Gathers every page into one list. Any page parameters the caller set are overwritten.
        /// </summary>
        private async Task<IEnumerable<ArticleRecommendationModel>> GetAllAsync(ArticleRecommendationGetAllQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

            List<ArticleRecommendationModel> result = new List<ArticleRecommendationModel>();

            string continuationToken = null;
            do
            {
                // The query object itself is mutated on each pass, so the caller's instance ends
                // up with the last page's parameters.
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 1000
                };
                // Pages of 1000 keep the number of round trips low when everything is fetched.
                var partialResult = await this.articleRecommendationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                // Empty or null pages are skipped, but paging still follows the token.
                if (partialResult.Items != null && partialResult.Items.Any())
                {
                    result.AddRange(partialResult.Items);
                }

                continuationToken = partialResult.ContinuationToken;
            }

            while (continuationToken != null);

            return result;
        }
    }
}
