/*
 * Read contract for account sync records: one model by id or a PagedResult page for get-all, the
 * same pair of overloads that IArticleRecommendationAccountSyncReader declares.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Queries
{
    public interface IArticleRecommendationAccountSyncQueryHandler
    {
        Task<ArticleRecommendationAccountSyncModel> HandleAsync(ArticleRecommendationAccountSyncGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ArticleRecommendationAccountSyncModel>> HandleAsync(ArticleRecommendationAccountSyncGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
