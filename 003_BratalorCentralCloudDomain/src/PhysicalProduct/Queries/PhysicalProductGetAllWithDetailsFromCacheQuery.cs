/*
 * Filters for the cached, detailed physical product listing: nullable internal-only and archived
 * flags, a currency and a software product id, with no paging fields.
 */
namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries
{
    public class PhysicalProductGetAllWithDetailsFromCacheQuery
    {
        public bool? InternalOnly { get; set; }
        public bool? Archived { get; set; }
        public string Currency { get; set; }
        public string SoftwareProductId { get; set; }
    }
}
