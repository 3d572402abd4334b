using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the ArticleRecommendationOrchestration runs.
    /// </summary>
    public interface IArticleRecommendationOrchestrationRepository : IOrchestrationSequentialRepository<ArticleRecommendationOrchestrationIdentifier, ArticleRecommendationOrchestrationModel>
    {
    }
}
