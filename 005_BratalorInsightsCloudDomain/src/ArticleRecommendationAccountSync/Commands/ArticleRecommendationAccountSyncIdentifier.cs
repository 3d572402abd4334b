/*
 * Identifies one sync aggregate by Id, with an optional ETag. The constructors only set these base
 * properties, and the sealed override tags Id with the sync identifier attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Commands
{
    public class ArticleRecommendationAccountSyncIdentifier : AggregateIdentifier
    {
        public ArticleRecommendationAccountSyncIdentifier() { }
        public ArticleRecommendationAccountSyncIdentifier(string id) => Id = id;
        public ArticleRecommendationAccountSyncIdentifier(string id, string eTag) { Id = id; ETag = eTag; }

        [Identifier("ArticleRecommendationAccountSyncs")]
        public sealed override string Id { get; set; }
    }
}
