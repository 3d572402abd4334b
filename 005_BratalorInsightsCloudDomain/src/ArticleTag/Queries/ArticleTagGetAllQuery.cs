/*
 * Holds the filters for listing tags: ids, exact name, name prefix and at most one of three flags.
 * The handler accepts each flag only as null or true. Paged defaults to true, so a caller gets one
 * page unless it clears that flag.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Queries
{
    [Identifier("ArticleTags")]
    public class ArticleTagGetAllQuery
    {
        public ArticleTagGetAllQuery()
        {
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        public IEnumerable<string> Ids { get; set; }

        public string Name { get; set; }

        public string NameStartsWith { get; set; }

        public bool? HasPublished { get; set; }

        public bool? HasPublishedOrUnpublished { get; set; }

        public bool? HasArchived { get; set; }

        public bool Paged { get; set; }
    }
}
