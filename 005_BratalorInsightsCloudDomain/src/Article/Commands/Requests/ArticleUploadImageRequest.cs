/*
 * Holds the file that the handler passes unchanged to the image repository.
 */
namespace Bratalor.Insights.Cloud.Domain.Article.Commands.Requests
{
    using ZettaVision.CloudCore.Domain.Models;

    public class ArticleUploadImageRequest : IArticleRequest
    {
        public FileStreamModel File { get; set; }
    }
}
