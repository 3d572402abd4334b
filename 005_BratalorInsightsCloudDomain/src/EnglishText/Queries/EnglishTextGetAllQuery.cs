/*
 * Filter and paging settings for listing English texts; the query handler reads Paged to choose
 * between a single reader call and a walk over every page.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Insights.Cloud.Domain.EnglishText.Queries
{
    [Identifier("EnglishTexts")]
    public class EnglishTextGetAllQuery
    {
        public EnglishTextGetAllQuery()
        {
            // Defaults to a single page. When set to false, the handler overwrites PageParameters
            // and Ids while it collects all pages.
            this.Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }
        public IEnumerable<string> Ids { get; set; }

        public DateTime? TextModifiedOnOrAfter { get; set; }

        public IEnumerable<EnglishTextTypeEnum> Types { get; set; }
        public string AngularProgramId { get; set; }
        public string DistributorId { get; set; }
        public string DistributorProductId { get; set; }
        public string VirtualItemId { get; set; }
        public bool Paged { get; set; }
    }
}
