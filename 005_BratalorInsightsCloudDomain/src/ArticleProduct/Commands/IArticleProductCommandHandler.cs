/*
 * Write contract for article-product links, changing them from either side: the articles of a
 * distributor product, or the distributor products of an article. Both overloads return only a
 * Task.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands
{
    /// <summary>
    /// Handler for command article product
    /// </summary>
    public interface IArticleProductCommandHandler
    {
        Task HandleAsync(ArticleProductCommand<ArticleProductChangeDistributorProductArticlesRequest> command, CancellationToken cancellationToken = default);
        Task HandleAsync(ArticleProductCommand<ArticleProductChangeArticleDistributorProductsRequest> command, CancellationToken cancellationToken = default);
    }
}
