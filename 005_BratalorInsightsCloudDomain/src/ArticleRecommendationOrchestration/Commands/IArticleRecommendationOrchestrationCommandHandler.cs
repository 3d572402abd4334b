/*
 * Command contract for the article recommendation orchestration: create, process a batch, rewind
 * and terminate. Each action is an overload chosen by the request wrapped in
 * ArticleRecommendationOrchestrationCommand. Create, rewind and terminate return the orchestration
 * model, while the batch overload returns ArticleRecommendationOrchestrationBatchResultModel.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Commands
{
    /// <summary>
    /// Handler for command orchestration
    /// </summary>
    public interface IArticleRecommendationOrchestrationCommandHandler
    {
        /// <summary>
        /// Create carries an ArticleRecommendationOrchestrationInputModel through the generic
        /// OrchestrationCreateRequest, unlike the appointment confirmation orchestration, which
        /// creates without input.
        /// </summary>
        Task<ArticleRecommendationOrchestrationModel> HandleAsync(ArticleRecommendationOrchestrationCommand<OrchestrationCreateRequest<ArticleRecommendationOrchestrationInputModel>> command, CancellationToken cancellationToken = default);
        Task<ArticleRecommendationOrchestrationBatchResultModel> HandleAsync(ArticleRecommendationOrchestrationCommand<ArticleRecommendationOrchestrationProcessBatchRequest> command, CancellationToken cancellationToken = default);
        Task<ArticleRecommendationOrchestrationModel> HandleAsync(ArticleRecommendationOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
        Task<ArticleRecommendationOrchestrationModel> HandleAsync(ArticleRecommendationOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
