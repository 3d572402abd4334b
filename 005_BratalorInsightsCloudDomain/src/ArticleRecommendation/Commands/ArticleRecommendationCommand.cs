using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands
{
    /// <summary>
    /// Represents a command for taking action on an article recommendation.
    /// </summary>
    public class ArticleRecommendationCommand<T> : AggregateCommand<ArticleRecommendationIdentifier, T> where T : IArticleRecommendationRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ArticleRecommendationCommand{T}"/> class.
        /// </summary>
        /// <param name="identifier">The identifier for the command.</param>
        /// <param name="request">The request for the command.</param>
        /// <param name="userId">The user id of the user executing the command (if applicable).</param>
        public ArticleRecommendationCommand(ArticleRecommendationIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
