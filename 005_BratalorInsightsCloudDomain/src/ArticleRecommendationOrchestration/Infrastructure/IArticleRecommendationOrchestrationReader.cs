using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the ArticleRecommendationOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface IArticleRecommendationOrchestrationReader : IOrchestrationSequentialReader<ArticleRecommendationOrchestrationModel>
    {
    }
}
