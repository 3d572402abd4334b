/*
 * Carries no data; the command's identifier selects the article.
 */
namespace Bratalor.Insights.Cloud.Domain.Article.Commands.Requests
{
    public class ArticleUnpublishRequest : IArticleRequest
    {
    }
}
