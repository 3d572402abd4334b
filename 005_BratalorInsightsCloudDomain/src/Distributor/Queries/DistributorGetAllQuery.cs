/*
 * Holds the options for listing distributors: page parameters, an Id list, nullable flags, text
 * fields and a modification cut-off, plus a Paged switch.
 */
namespace Bratalor.Insights.Cloud.Domain.Distributor.Queries
{
    using System;
    using System.Collections.Generic;
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Models;

    [Identifier("Distributors")]
    public class DistributorGetAllQuery
    {
        public DistributorGetAllQuery()
        {
            // New instances are paged unless a caller sets Paged to false, and every nullable
            // field stays null until set.
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }
        public IEnumerable<string> Ids { get; set; }
        public bool? Archived { get; set; }
        public bool? Published { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public bool? HasLegacyId { get; set; }
        public string LegacyId { get; set; }

        public bool Paged { get; set; }

        public DateTime? ModifiedOnOrAfter { get; set; }
        public string Language { get; set; }
    }
}
