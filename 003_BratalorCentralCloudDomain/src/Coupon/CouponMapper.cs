/*
 * Converts Chargify coupon models into this domain's CouponModel. Numeric ids become strings, the
 * Archived and Expired flags are derived, and each restriction is converted by a private overload.
 * MapAll loops over a sequence and calls Map for each item. Map builds the model and then sets
 * Expired from the UTC clock, so the same coupon can map differently as time passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Coupon.Models;
using CouponChargifyModel = Bratalor.Chargify.Domain.Coupon.Models.CouponModel;
using CouponRestrictionChargifyModel = Bratalor.Chargify.Domain.Coupon.Models.CouponRestrictionModel;

namespace Bratalor.Central.Cloud.Domain.Coupon;

public class CouponMapper
{
    public IEnumerable<CouponModel> MapAll(IEnumerable<CouponChargifyModel> chargifyCoupons)
    {
        // A null or empty input yields a new empty list, never null, so callers can enumerate the
        // result directly.
        if (chargifyCoupons is null || !chargifyCoupons.Any())
        {
            return new List<CouponModel>();
        }
        
        var coupons = new List<CouponModel>();

        foreach (var chargifyCoupon in chargifyCoupons)
        {
            var coupon = Map(chargifyCoupon);
            coupons.Add(coupon);
        }

        return coupons;
    }

    public CouponModel Map(CouponChargifyModel chargifyCoupon)
    {
        // Without an UpdatedAt, LastModifiedDate falls back to CreatedAt. Archived is true
        // whenever ArchivedAt has any value. A null or empty restriction list becomes null rather
        // than an empty list.
        var model = new CouponModel
        {
            ProductFamilyId = chargifyCoupon.ProductFamilyId.ToString(),
            Id = chargifyCoupon.Id.ToString(),
            AggregateInfo = new AggregateInfoModel
            {
                CreatedDate = chargifyCoupon.CreatedAt,
                LastModifiedDate = chargifyCoupon.UpdatedAt ?? chargifyCoupon.CreatedAt
            },
            Archived = chargifyCoupon.ArchivedAt != null,
            Name = chargifyCoupon.Name,
            Code = chargifyCoupon.Code,
            Description = chargifyCoupon.Description,
            Amount = chargifyCoupon.Amount,
            StartDate = chargifyCoupon.StartDate,
            EndDate = chargifyCoupon.EndDate,
            Percentage = chargifyCoupon.Percentage,
            Recurring = chargifyCoupon.Recurring,
            ConversionLimit = chargifyCoupon.ConversionLimit,
            Stackable = chargifyCoupon.Stackable,
            DiscountType = chargifyCoupon.DiscountType,
            CouponRestrictions = chargifyCoupon.CouponRestrictions is null || !chargifyCoupon.CouponRestrictions.Any() 
                ? null
                : chargifyCoupon.CouponRestrictions.Select(x => Map(x)).ToList()
        };
        
        // Set after the initializer because it reads EndDate. With no EndDate the lifted
        // comparison is false, so a coupon with no end date is never Expired; an EndDate one day
        // ago gives true.
        model.Expired = model.EndDate < DateTime.UtcNow;

        return model;
    }

    private CouponRestrictionModel Map(CouponRestrictionChargifyModel chargifyCouponRestriction)
    {
        // Null restriction entries map to null, so the mapped restriction list can contain null
        // items.
        if (chargifyCouponRestriction == null)
        {
            return null;
        }

        return new CouponRestrictionModel()
        {
            Id = chargifyCouponRestriction.Id.ToString(),
            ItemType = chargifyCouponRestriction.ItemType,
            ItemId = chargifyCouponRestriction.ItemId.ToString(),
            Name = chargifyCouponRestriction.Name,
            Handle = chargifyCouponRestriction.Handle
        };
    }
}
