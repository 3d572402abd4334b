/*
 * Read contract for the article recommendation orchestration. It inherits the generic
 * IOrchestrationQueryHandler overloads for its model and adds one overload for
 * ArticleRecommendationOrchestrationGetLastFullQuery.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Queries
{
    public interface IArticleRecommendationOrchestrationQueryHandler : IOrchestrationQueryHandler<ArticleRecommendationOrchestrationModel>
    {
        Task<ArticleRecommendationOrchestrationModel> HandleAsync(ArticleRecommendationOrchestrationGetLastFullQuery query, CancellationToken cancellationToken = default);
    }
}
