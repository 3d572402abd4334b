/*
 * Carries no data; applying it restarts the run in Running state.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Commands.Requests
{
    public class ArticleRecommendationAccountSyncStartUpdateRequest : IAggregateRequest { }
}
