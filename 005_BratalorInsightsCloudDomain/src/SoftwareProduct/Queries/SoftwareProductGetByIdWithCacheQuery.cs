/*
 * Carries the same Id and Language values as SoftwareProductGetByIdQuery, as a separate type for
 * the cached lookup.
 */
namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries
{
    using ZettaVision.CloudCore.Domain;

    public class SoftwareProductGetByIdWithCacheQuery
    {
        [Identifier("SoftwareProducts")]
        public string Id { get; set; }

        public string Language { get; set; }
    }
}
