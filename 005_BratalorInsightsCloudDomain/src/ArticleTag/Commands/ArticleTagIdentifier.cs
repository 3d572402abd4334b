/*
 * Identifies one article tag by id and, optionally, an ETag. Either can be set after construction,
 * and the create handler fills Id that way.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Commands
{
    public class ArticleTagIdentifier : AggregateIdentifier
    {
        public ArticleTagIdentifier()
        {
        }

        public ArticleTagIdentifier(string id)
        {
            Id = id;
        }

        public ArticleTagIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("ArticleTags")]
        public sealed override string Id { get; set; }
    }
}
