/*
 * Read contract for article-product links: a single or paged ArticleProductModel. It adds paged
 * views projected into other domains' models: ArticleBriefModel for articles and
 * DistributorProductSummaryModel for products.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Models;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Queries
{
    public interface IArticleProductQueryHandler
    {
        Task<ArticleProductModel> HandleAsync(ArticleProductGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ArticleProductModel>> HandleAsync(ArticleProductGetAllQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ArticleBriefModel>> HandleAsync(ArticleProductGetArticlesQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// IArticleQueryHandler's product query returns an IEnumerable; this one pages its
        /// DistributorProductSummaryModel results instead.
        /// </summary>
        Task<PagedResult<DistributorProductSummaryModel>> HandleAsync(ArticleProductGetProductsQuery query, CancellationToken cancellationToken = default);
    }
}
