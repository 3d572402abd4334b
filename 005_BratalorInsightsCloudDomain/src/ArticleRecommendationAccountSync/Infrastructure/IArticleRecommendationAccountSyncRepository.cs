using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Aggregate;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Infrastructure
{
    /// <summary>
    /// Loads and saves ArticleRecommendationAccountSync aggregates.
    /// </summary>
    public interface IArticleRecommendationAccountSyncRepository : IAggregateRepository<ArticleRecommendationAccountSyncIdentifier, ArticleRecommendationAccountSyncAggregate, ArticleRecommendationAccountSyncModel>
    {
    }
}
