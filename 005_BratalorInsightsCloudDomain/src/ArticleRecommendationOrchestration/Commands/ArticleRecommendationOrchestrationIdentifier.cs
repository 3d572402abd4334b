/*
 * Identifies one orchestration aggregate by Id, with an optional ETag. The sealed override tags Id
 * with the orchestration identifier attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Commands
{
    public class ArticleRecommendationOrchestrationIdentifier : AggregateIdentifier
    {
        public ArticleRecommendationOrchestrationIdentifier() { }
        public ArticleRecommendationOrchestrationIdentifier(string id) => Id = id;
        public ArticleRecommendationOrchestrationIdentifier(string id, string eTag) { Id = id; ETag = eTag; }

        [Identifier("ArticleRecommendationOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
