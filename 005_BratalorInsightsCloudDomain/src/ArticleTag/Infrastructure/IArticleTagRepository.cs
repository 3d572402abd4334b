using Bratalor.Insights.Cloud.Domain.ArticleTag.Aggregate;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Infrastructure
{
    /// <summary>
    /// Loads and saves ArticleTag aggregates.
    /// </summary>
    public interface IArticleTagRepository : IAggregateRepository<ArticleTagIdentifier, ArticleTagAggregate, ArticleTagModel>
    {
    }
}
