/*
 * Asks for one tag by id, which the handler passes to the reader after validation.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Queries
{
    public class ArticleTagGetByIdQuery
    {
        [Identifier("ArticleTags")]
        public string Id { get; set; }
    }
}
