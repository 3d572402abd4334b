/*
 * Carries no data; building an aggregate from it starts a run in Running state.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Commands.Requests
{
    public class ArticleRecommendationAccountSyncCreateRequest : IAggregateRequest { }
}
