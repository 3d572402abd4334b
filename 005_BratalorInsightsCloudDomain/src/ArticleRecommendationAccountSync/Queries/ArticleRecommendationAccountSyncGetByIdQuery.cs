/*
 * Names a single sync run to fetch by its Id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Queries
{
    public class ArticleRecommendationAccountSyncGetByIdQuery
    {
        [Identifier("ArticleRecommendationAccountSyncs")]
        public string Id { get; set; }
    }
}
