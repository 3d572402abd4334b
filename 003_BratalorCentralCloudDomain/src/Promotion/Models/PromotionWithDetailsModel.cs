/*
 * Pairs a promotion with the coupon models its CouponIds resolve to. Coupons stays null when the
 * promotion lists no coupons.
 */
using Bratalor.Central.Cloud.Domain.Coupon.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Promotion.Models
{
    public class PromotionWithDetailsModel
    {
        [Required]
        public PromotionModel Promotion { get; set; }
        
        public IEnumerable<CouponModel> Coupons { get; set; }
    }
}
