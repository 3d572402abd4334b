/*
 * Read-side storage for article-product records: one ArticleProductModel by id or a PagedResult
 * page for get-all, matching the first two overloads of IArticleProductQueryHandler.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Infrastructure
{
    public interface IArticleProductReader
    {
        Task<ArticleProductModel> HandleAsync(ArticleProductGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ArticleProductModel>> HandleAsync(ArticleProductGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
