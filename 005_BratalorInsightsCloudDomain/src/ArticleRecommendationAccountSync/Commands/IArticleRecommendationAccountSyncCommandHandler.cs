/*
 * Write contract for article recommendation account sync records: create a sync, start an update,
 * and record a run's completion or error. Each action is an overload chosen by the request wrapped
 * in ArticleRecommendationAccountSyncCommand, and all of them return the sync model.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Models;
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationAccountSync.Commands
{
    /// <summary>
    /// Handler for command article recommendation account sync
    /// </summary>
    public interface IArticleRecommendationAccountSyncCommandHandler
    {
        Task<ArticleRecommendationAccountSyncModel> HandleAsync(ArticleRecommendationAccountSyncCommand<ArticleRecommendationAccountSyncCreateRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// The completion and error overloads reuse RunCompletedRequest and RunErrorRequest from
        /// the shared Run.Commands.Requests namespace rather than types specific to this domain.
        /// </summary>
        Task<ArticleRecommendationAccountSyncModel> HandleAsync(ArticleRecommendationAccountSyncCommand<RunCompletedRequest> command, CancellationToken cancellationToken = default);
        Task<ArticleRecommendationAccountSyncModel> HandleAsync(ArticleRecommendationAccountSyncCommand<RunErrorRequest> command, CancellationToken cancellationToken = default);
        Task<ArticleRecommendationAccountSyncModel> HandleAsync(ArticleRecommendationAccountSyncCommand<ArticleRecommendationAccountSyncStartUpdateRequest> command, CancellationToken cancellationToken = default);
    }
}
