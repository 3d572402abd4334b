/*
 * Holds the single article id to look up, marked with Identifier("Articles").
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Article.Queries
{
    public class ArticleGetByIdQuery
    {
        [Identifier("Articles")]
        public string Id { get; set; }

        public ArticleGetByIdQuery()
        {
        }
    }
}
