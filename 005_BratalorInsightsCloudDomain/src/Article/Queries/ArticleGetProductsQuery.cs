/*
 * Holds one article id, marked with Identifier("Articles"), for a products lookup.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Article.Queries
{
    public class ArticleGetProductsQuery
    {
        [Identifier("Articles")]
        public string Id { get; set; }

        public ArticleGetProductsQuery()
        {
        }
    }
}
