/*
 * Holds an article id, marked with Identifier("Articles"), plus account, client and language
 * strings with no attributes.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Article.Queries
{
    public class ArticleGetByIdWithDetailsQuery
    {
        [Identifier("Articles")]
        public string Id { get; set; }

        public string AccountId { get; set; }

        public string ClientId { get; set; }

        public string Language { get; set; }

        public ArticleGetByIdWithDetailsQuery()
        {
        }
    }
}
