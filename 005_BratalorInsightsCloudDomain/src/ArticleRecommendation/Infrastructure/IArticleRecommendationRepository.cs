using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Aggregate;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Infrastructure
{
    /// <summary>
    /// Loads and saves ArticleRecommendation aggregates.
    /// </summary>
    public interface IArticleRecommendationRepository : IAggregateRepository<ArticleRecommendationIdentifier, ArticleRecommendationAggregate, ArticleRecommendationModel>
    {
    }
}
