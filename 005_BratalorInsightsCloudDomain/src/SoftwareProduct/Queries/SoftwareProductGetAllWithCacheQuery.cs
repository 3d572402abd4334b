/*
 * Carries the same Ids, Archived, Language and paging values as SoftwareProductGetAllQuery,
 * without the modified-on-or-after time, for the cached listing.
 */
namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries
{
    using System.Collections.Generic;

    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Models;

    [Identifier("SoftwareProducts")]
    public class SoftwareProductGetAllWithCacheQuery
    {
        public IEnumerable<string> Ids { get; set; }

        public bool? Archived { get; set; }

        public string Language { get; set; }

        public PageParametersModel PageParameters { get; set; }
    }
}
