/*
 * Generic command pairing an orchestration identifier with a request, passing both to the base
 * AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Commands
{
	public class ArticleRecommendationOrchestrationCommand<T> : AggregateCommand<ArticleRecommendationOrchestrationIdentifier,T> where T : IAggregateRequest
	{
		public ArticleRecommendationOrchestrationCommand(ArticleRecommendationOrchestrationIdentifier identifier,
			T request) : base(identifier, request)
		{
		}
	}
}
