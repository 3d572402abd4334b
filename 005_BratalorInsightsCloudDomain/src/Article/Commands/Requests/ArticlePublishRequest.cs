/*
 * A null PublishDate publishes at one second before the current time.
 */
namespace Bratalor.Insights.Cloud.Domain.Article.Commands.Requests
{
    public class ArticlePublishRequest : IArticleRequest
    {
        public System.DateTime? PublishDate { get; set; }
    }
}
