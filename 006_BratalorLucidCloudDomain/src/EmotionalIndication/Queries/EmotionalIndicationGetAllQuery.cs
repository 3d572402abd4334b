/*
 * Carries the filters and paging choice for listing emotional indications. The query handler reads
 * Paged and Language itself and passes the query to the reader.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries
{
    /// <summary>
    /// List filters for emotional indications; null filters are left unset.
    /// </summary>
    [Identifier("EmotionalIndications")]
    public class EmotionalIndicationGetAllQuery
    {
        /// <summary>
        /// Paged defaults to true, so a caller gets a single page unless it asks for every item.
        /// </summary>
        public EmotionalIndicationGetAllQuery()
        {
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }
        public IEnumerable<string> Ids { get; set; }
        public bool? Archived { get; set; }
        public bool? Published { get; set; }
        public bool Paged { get; set; }
        public string SearchText { get; set; }
        public string Name { get; set; }
        public DateTime? ModifiedOnOrAfter { get; set; }
        public string Language { get; set; }
    }
}
