/*
 * Query holding a single article-product Id, which is tagged with the ArticleProducts identifier
 * attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Queries
{
    public class ArticleProductGetByIdQuery
    {
        [Identifier("ArticleProducts")]
        public string Id { get; set; }
    }
}
