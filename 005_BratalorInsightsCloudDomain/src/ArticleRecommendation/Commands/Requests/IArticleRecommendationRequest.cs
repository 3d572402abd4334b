using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a ArticleRecommendationCommand can carry.
    /// </summary>
    public interface IArticleRecommendationRequest : IAggregateRequest
    {
    }
}
