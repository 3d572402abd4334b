/*
 * Write contract for articles: create, change, publish, unpublish, upload an image and change
 * linked product ids. Each action is an overload of HandleAsync chosen by the request type inside
 * ArticleCommand.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.Article.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Article.Models;

namespace Bratalor.Insights.Cloud.Domain.Article.Commands
{
    /// <summary>
    /// Handler for command article
    /// </summary>
    public interface IArticleCommandHandler
    {
        Task<ArticleModel> HandleAsync(ArticleCommand<ArticleCreateRequest> command, CancellationToken cancellationToken = default);
        Task<ArticleModel> HandleAsync(ArticleCommand<ArticleChangeRequest> command, CancellationToken cancellationToken = default);
        Task<ArticleModel> HandleAsync(ArticleCommand<ArticlePublishRequest> command, CancellationToken cancellationToken = default);
        Task<ArticleModel> HandleAsync(ArticleCommand<ArticleUnpublishRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Image upload returns an ArticleImageUrlModel rather than the article, the same type that
        /// IArticleImageRepository.InsertAsync returns.
        /// </summary>
        Task<ArticleImageUrlModel> HandleAsync(ArticleCommand<ArticleUploadImageRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns a bare Task, so nothing comes back beyond completion or a fault.
        /// </summary>
        Task HandleAsync(ArticleCommand<ArticleChangeProductIdsRequest> command, CancellationToken cancellationToken = default);
    }
}
