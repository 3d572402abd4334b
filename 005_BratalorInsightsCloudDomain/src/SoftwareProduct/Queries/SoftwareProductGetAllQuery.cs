/*
 * Carries the filters for listing software products: page parameters, a set of Ids, an Archived
 * flag, a modified-on-or-after time and a language. Archived and ModifiedOnOrAfter are nullable,
 * so each can be left without a value.
 */
namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries
{
    using System;
    using System.Collections.Generic;

    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Models;

    [Identifier("SoftwareProducts")]
    public class SoftwareProductGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }

        public IEnumerable<string> Ids { get; set; }

        public bool? Archived { get; set; }

        public DateTime? ModifiedOnOrAfter { get; set; }

        public string Language { get; set; }
    }
}
