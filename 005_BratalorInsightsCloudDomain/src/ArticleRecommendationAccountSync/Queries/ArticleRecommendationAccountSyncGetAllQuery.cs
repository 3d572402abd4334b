/*
 * Query for listing sync runs. State is nullable, so a caller may leave the run-state value unset.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Run.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Queries
{
    [Identifier("ArticleRecommendationAccountSyncs")]
    public class ArticleRecommendationAccountSyncGetAllQuery
    {
        public RunStateEnum? State { get; set; }
    }
}
