/*
 * Pairs a client article with its article's bodyless summary; Article is null when the lookup
 * found no matching article.
 */
using Bratalor.Insights.Cloud.Domain.Article.Models;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Models
{
    public class ClientArticleWithArticleSummaryModel
    {
        public ClientArticleModel ClientArticle { get; set; }

        public ArticleWithoutBodyModel Article { get; set; }
    }
}
