/*
 * Holds an article id that, unlike its sibling queries, has no attributes.
 */
namespace Bratalor.Insights.Cloud.Domain.Article.Queries
{
    public class ArticleGetByIdWithoutBodyQuery
    {
        public string Id { get; set; }

        public ArticleGetByIdWithoutBodyQuery()
        {
        }
    }
}
