/*
 * Derives a promotion's Active flag from its stored fields and a UTC clock, using the current UTC
 * time when the caller passes none. GetActive runs early-exit checks, so a promotion is active
 * only if it is not archived, has at least one coupon ID, and the time lies within its optional
 * start and end dates.
 */
using System;
using System.Linq;
using Bratalor.Central.Cloud.Domain.Promotion.Models;

namespace Bratalor.Central.Cloud.Domain.Promotion.CalculatedProperties
{
    public static class PromotionPropertyCalculator
    {
        public static void AddProperties(PromotionModel model, DateTime? utcNow = null)
        {
            if (utcNow == null)
            {
                utcNow = DateTime.UtcNow;
            }

            model.Active = GetActive(model, utcNow.Value);
        }

        private static bool GetActive(PromotionModel model, DateTime utcNow)
        {
            if (model.Archived)
            {
                return false;
            }

            if (model.CouponIds == null || !model.CouponIds.Any())
            {
                return false;
            }

            if (model.StartDate != null &&
                model.StartDate > utcNow)
            {
                return false;
            }

            // The end bound is exclusive while the start bound is inclusive: at the exact EndDate
            // instant the promotion is already inactive, but at the exact StartDate instant it is
            // active.
            if (model.EndDate != null &&
                model.EndDate <= utcNow)
            {
                return false;
            }

            return true;
        }
    }
}
