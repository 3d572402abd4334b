/*
 * Filter for listing dosage intervals by ids, name, archived state and modification date, with
 * paging settings and an optional language.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Queries
{
    [Identifier("DosageIntervals")]
    public class DosageIntervalGetAllQuery
    {
        public DosageIntervalGetAllQuery()
        {
            // Paged starts true, so a query built without setting it asks for paged results.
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
