using Bratalor.Insights.Cloud.Domain.Article.Aggregate;
using Bratalor.Insights.Cloud.Domain.Article.Commands;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.Article.Infrastructure
{
    /// <summary>
    /// Loads and saves Article aggregates.
    /// </summary>
    public interface IArticleRepository : IAggregateRepository<ArticleIdentifier, ArticleAggregate, ArticleModel>
    {
    }
}
