/*
 * Stores an image from a FileStreamModel and returns its ArticleImageUrlModel; the token defaults
 * to no cancellation.
 */
using System.Threading.Tasks;
using System.Threading;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Article.Models;

namespace Bratalor.Insights.Cloud.Domain.Article.Infrastructure
{
    public interface IArticleImageRepository
    {
        Task<ArticleImageUrlModel> InsertAsync(FileStreamModel fileStream, CancellationToken cancellationToken = default);
    }
}
