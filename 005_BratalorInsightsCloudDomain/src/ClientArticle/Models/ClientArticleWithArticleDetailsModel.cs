/*
 * Pairs a client article with the full details of the article it refers to.
 */
using Bratalor.Insights.Cloud.Domain.Article.Models;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Models
{
    public class ClientArticleWithArticleDetailsModel
    {
        public ClientArticleModel ClientArticle { get; set; }

        public ArticleWithDetailsModel Article { get; set; }
    }
}
