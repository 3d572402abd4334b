/*
 * Asks for a promotion with its coupons, read without the cache.
 */
namespace Bratalor.Central.Cloud.Domain.Promotion.Queries
{
    public class PromotionGetByIdWithDetailsQuery
    {
        public string Id { get; set; }
    }
}
