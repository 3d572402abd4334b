/*
 * Read contract for articles, with one HandleAsync overload per query type. Lookups by id or by id
 * and version return a full ArticleModel, while name and get-all lookups return
 * ArticleWithoutBodyModel. The other overloads return a details model, summaries paired with
 * client article summaries, or cross-domain lists of question results and distributor product
 * summaries.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using ZettaVision.CloudCore.Domain;
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.Article.Queries
{
    public interface IArticleQueryHandler
    {
        Task<ArticleModel> HandleAsync(ArticleGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<ArticleWithoutBodyModel> HandleAsync(ArticleGetByNameQuery query, CancellationToken cancellationToken = default);
        Task<ArticleWithDetailsModel> HandleAsync(ArticleGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Uses the same query types as IArticleReader for by-id, by-id-and-version and get-all,
        /// with matching return types.
        /// </summary>
        Task<ArticleModel> HandleAsync(ArticleGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ArticleWithoutBodyModel>> HandleAsync(ArticleGetAllQuery query, CancellationToken cancellationToken = default);
        Task<ArticleWithoutBodyModel> HandleAsync(ArticleGetByIdWithoutBodyQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ArticleSummaryWithClientArticleSummaryModel>> HandleAsync(ArticleGetAllWithClientArticleSummaryQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// These two return a plain IEnumerable rather than a PagedResult, so the results carry no
        /// page information.
        /// </summary>
        Task<IEnumerable<ArticleQuestionResultQuestionResultModel>> HandleAsync(ArticleGetQuestionResultsQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<DistributorProductSummaryModel>> HandleAsync(ArticleGetProductsQuery query, CancellationToken cancellationToken = default);
    }
}
