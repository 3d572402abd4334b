/*
 * Filter for listing dosage types by ids, name, archived state and modification date, with paging
 * and an optional translation language.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Queries
{
    [Identifier("DosageTypes")]
    public class DosageTypeGetAllQuery
    {
        public DosageTypeGetAllQuery()
        {
            // Paged starts true; clearing it makes the query handler read every page and merge the
            // results.
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        public IEnumerable<string> Ids { get; set; }

        public string Name { get; set; }

        public bool? Archived { get; set; }

        public bool Paged { get; set; }

        public DateTime? ModifiedOnOrAfter { get; set; }

        public string Language { get; set; }
    }
}
