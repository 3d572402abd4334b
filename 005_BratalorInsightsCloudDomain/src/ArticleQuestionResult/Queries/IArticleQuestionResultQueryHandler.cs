/*
 * Read contract for article question results: single or paged records, plus paged
 * ArticleBriefModel articles and paged ArticleQuestionResultQuestionResultModel question results,
 * each overload chosen by its query type.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Models;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Article.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Queries
{
    public interface IArticleQuestionResultQueryHandler
    {
        Task<ArticleQuestionResultModel> HandleAsync(ArticleQuestionResultGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ArticleQuestionResultModel>> HandleAsync(ArticleQuestionResultGetAllQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ArticleBriefModel>> HandleAsync(ArticleQuestionResultGetArticlesQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// IArticleQueryHandler returns this same model as an unpaged IEnumerable for its own
        /// question-results query.
        /// </summary>
        Task<PagedResult<ArticleQuestionResultQuestionResultModel>> HandleAsync(ArticleQuestionResultGetQuestionResultsQuery query, CancellationToken cancellationToken = default);
    }
}
