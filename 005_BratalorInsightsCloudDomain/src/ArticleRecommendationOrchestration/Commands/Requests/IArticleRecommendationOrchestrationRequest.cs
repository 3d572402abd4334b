using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a ArticleRecommendationOrchestrationCommand can carry.
    /// </summary>
    public interface IArticleRecommendationOrchestrationRequest : IAggregateRequest
    {
    }
}
