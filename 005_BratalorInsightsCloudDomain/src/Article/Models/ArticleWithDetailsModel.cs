/*
 * Groups a full article with its tag models, a ClientArticleModel and its recommendations with
 * details into one result.
 */
namespace Bratalor.Insights.Cloud.Domain.Article.Models
{
    using System.Collections.Generic;
    using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models;
    using Bratalor.Insights.Cloud.Domain.ArticleTag.Models;
    using Bratalor.Insights.Cloud.Domain.ClientArticle.Models;

    public class ArticleWithDetailsModel
    {
        public ArticleModel Article { get; set; }

        public IEnumerable<ArticleTagModel> ArticleTags { get; set; }

        public ClientArticleModel ClientArticle { get; set; }

        public IEnumerable<ArticleRecommendationWithDetailsModel> Recommendations { get; set; }
    }
}
