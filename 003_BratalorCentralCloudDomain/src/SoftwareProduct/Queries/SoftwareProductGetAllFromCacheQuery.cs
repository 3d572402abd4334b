/*
 * Query for listing all software products from the cache, with a Currency that is not marked
 * Required.
 */
namespace Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries
{
    public class SoftwareProductGetAllFromCacheQuery
    {
        public string Currency { get; set; }
    }
}
