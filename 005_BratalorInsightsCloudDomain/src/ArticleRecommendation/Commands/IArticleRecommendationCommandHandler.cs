/*
 * Write contract for article recommendations, with each action chosen by the request type inside
 * ArticleRecommendationCommand. Create returns the new ArticleRecommendationModel, remove returns
 * only a Task, and changing source recommendations returns a dedicated result model.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands
{
    /// <summary>
    /// Handler for command article recommendation
    /// </summary>
    public interface IArticleRecommendationCommandHandler
    {
        Task<ArticleRecommendationModel> HandleAsync(ArticleRecommendationCommand<ArticleRecommendationCreateRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// No model comes back on removal; completion or a fault of the task is the only outcome.
        /// </summary>
        Task HandleAsync(ArticleRecommendationCommand<ArticleRecommendationRemoveRequest> command, CancellationToken cancellationToken = default);
        Task<ArticleRecommendationChangeSourceRecommendationsResultModel> HandleAsync(ArticleRecommendationCommand<ArticleRecommendationChangeSourceRecommendationsRequest> command, CancellationToken cancellationToken = default);
    }
}
