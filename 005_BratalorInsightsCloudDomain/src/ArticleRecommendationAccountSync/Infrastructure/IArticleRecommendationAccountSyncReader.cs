/*
 * Read-side storage for account sync records: one ArticleRecommendationAccountSyncModel by id or a
 * PagedResult page for get-all, taking the same query types as the matching query handler.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Infrastructure
{
    public interface IArticleRecommendationAccountSyncReader
    {
        Task<ArticleRecommendationAccountSyncModel> HandleAsync(ArticleRecommendationAccountSyncGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ArticleRecommendationAccountSyncModel>> HandleAsync(ArticleRecommendationAccountSyncGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
