/*
 * Filter values for reading article tags: an id list, a name prefix, and three optional flags
 * named after the tag count states.
 */
namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Queries
{
    using System.Collections.Generic;

    public class ArticleTagGetAllFromCacheQuery
    {
        public IEnumerable<string> Ids { get; set; }

        public string NameStartsWith { get; set; }

        public bool? HasPublished { get; set; }

        public bool? HasPublishedOrUnpublished { get; set; }

        public bool? HasArchived { get; set; }
    }
}
