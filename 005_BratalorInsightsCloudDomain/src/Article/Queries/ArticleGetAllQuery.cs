/*
 * Carries the filter, search and paging inputs for an article listing request as settable
 * properties. The constructor turns Paged on, so a new instance asks for paged results unless a
 * caller clears it.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Article.Queries
{
    [Identifier("Articles")]
    public class ArticleGetAllQuery
    {
        public ArticleGetAllQuery()
        {
            // ArticleGetAllWithClientArticleSummaryQuery overrides this default with false for the
            // query it nests.
            this.Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        public bool? Archived { get; set; }

        public bool? Published { get; set; }

        public IEnumerable<string> Ids { get; set; }

        public IEnumerable<string> Tags { get; set; }

        public string SearchText { get; set; }

        public string Name { get; set; }

        public bool Paged { get; set; }

        public DateTime? UtcNow { get; set; }

        public DateTime? LastModifiedOnOrAfter { get; set; }

        public IEnumerable<string> ExcludeIds { get; set; }
    }
}
