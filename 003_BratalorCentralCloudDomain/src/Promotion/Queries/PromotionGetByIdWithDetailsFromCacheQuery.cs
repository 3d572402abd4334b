/*
 * Asks for a promotion with its coupons, served through the cache.
 */
namespace Bratalor.Central.Cloud.Domain.Promotion.Queries
{
    public class PromotionGetByIdWithDetailsFromCacheQuery
    {
        public string Id { get; set; }
    }
}
