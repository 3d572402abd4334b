/*
 * Filters for listing contraindications: a single question id with a result, combined
 * question-and-result strings, one or many withheld item ids, and paging options. The constructor
 * turns paging on by default.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Queries
{
    [IdentifierAttribute("Contraindications")]
    public class ContraindicationGetAllQuery
    {
        public ContraindicationGetAllQuery()
        {
            // Paging stays on unless a caller sets Paged to false after construction;
            // PageParameters stays null until it is assigned.
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        public string QuestionId { get; set; }

        public string Result { get; set; }

        public IEnumerable<string> QuestionIdAndResults { get; set; }

        public string WithheldItemId { get; set; }

        public IEnumerable<string> WithheldItemIds { get; set; }

        public bool Paged { get; set; }
    }
}
