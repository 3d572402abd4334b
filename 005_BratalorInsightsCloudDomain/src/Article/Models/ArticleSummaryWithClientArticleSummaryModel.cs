/*
 * Pairs a body-less article with a ClientArticleSummaryModel and a Recommended flag, which the
 * constructor sets to false, the same as a bool's default.
 */
namespace Bratalor.Insights.Cloud.Domain.Article.Models
{
    using Bratalor.Insights.Cloud.Domain.ClientArticle.Models;

    public class ArticleSummaryWithClientArticleSummaryModel
    {
        public ArticleSummaryWithClientArticleSummaryModel()
        {
            this.Recommended = false;
        }

        public ArticleWithoutBodyModel Article { get; set; }

        public ClientArticleSummaryModel ClientArticle { get; set; }

        public bool Recommended { get; set; }
    }
}
