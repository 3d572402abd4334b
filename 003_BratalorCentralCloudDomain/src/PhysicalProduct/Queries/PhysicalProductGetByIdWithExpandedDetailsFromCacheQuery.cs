/*
 * Selects one physical product by its PhysicalProducts id, along with a currency, for an expanded
 * detail read from cache.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries
{
    public class PhysicalProductGetByIdWithExpandedDetailsFromCacheQuery
    {
        [Identifier("PhysicalProducts")]
        public string Id { get; set; }

        public string Currency { get; set; }
    }
}
