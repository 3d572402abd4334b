using Bratalor.Insights.Cloud.Domain.ArticleProduct.Aggregate;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Infrastructure
{
    /// <summary>
    /// Loads and saves ArticleProduct aggregates.
    /// </summary>
    public interface IArticleProductRepository : IAggregateRepository<ArticleProductIdentifier, ArticleProductAggregate, ArticleProductModel>
    {
    }
}
