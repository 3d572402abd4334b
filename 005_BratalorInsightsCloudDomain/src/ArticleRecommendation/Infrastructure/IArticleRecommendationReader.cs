/*
 * Read-side storage for article recommendations: one ArticleRecommendationModel by id or a
 * PagedResult page for get-all, with the same query types as IArticleRecommendationQueryHandler.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Infrastructure
{
    public interface IArticleRecommendationReader
    {
        Task<ArticleRecommendationModel> HandleAsync(ArticleRecommendationGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ArticleRecommendationModel>> HandleAsync(ArticleRecommendationGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
