/*
 * Read contract for article recommendations: one ArticleRecommendationModel by id or a PagedResult
 * page for get-all, mirroring IArticleRecommendationReader overload for overload.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Queries
{
    public interface IArticleRecommendationQueryHandler
    {
        Task<ArticleRecommendationModel> HandleAsync(ArticleRecommendationGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ArticleRecommendationModel>> HandleAsync(ArticleRecommendationGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
