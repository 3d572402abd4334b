using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands.Requests
{
	/// <summary>
	/// Article Recommendation remove request
	/// </summary>
	public class ArticleRecommendationRemoveRequest : IArticleRecommendationRequest, IAggregateRequest
	{
	}
}
