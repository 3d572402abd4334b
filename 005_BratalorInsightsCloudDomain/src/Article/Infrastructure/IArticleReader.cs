/*
 * Read-side storage for articles: one by id, one by id and version, or, for get-all, a page of
 * ArticleWithoutBodyModel rather than full ArticleModel.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.Article.Queries;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Article.Infrastructure
{
    public interface IArticleReader
    {
        Task<ArticleModel> HandleAsync(ArticleGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<ArticleModel> HandleAsync(ArticleGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ArticleWithoutBodyModel>> HandleAsync(ArticleGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
