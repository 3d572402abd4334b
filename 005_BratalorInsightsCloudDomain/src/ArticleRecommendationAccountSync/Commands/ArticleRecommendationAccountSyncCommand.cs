/*
 * Wraps a sync identifier, a request and an optional user id in the framework's aggregate command.
 * The type constraint limits the payload to aggregate request types.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Commands
{
    public class ArticleRecommendationAccountSyncCommand<T> : AggregateCommand<ArticleRecommendationAccountSyncIdentifier, T> 
        where T : IAggregateRequest
    {
        public ArticleRecommendationAccountSyncCommand(ArticleRecommendationAccountSyncIdentifier identifier, T request, string userId = null) : base(identifier, request, userId) { }
    }
}
