/*
 * Holds one coupon as this domain exposes it, with string ids and the Archived and Expired flags
 * that CouponMapper derives. Nullable Amount, Percentage, EndDate and ConversionLimit let unset
 * source values pass through. CouponRestrictions is null rather than empty when there are none.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.Coupon.Models;

public class CouponModel
{
    public string ProductFamilyId { get; set; }
    public string Id { get; set; }
    public AggregateInfoModel AggregateInfo { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string Description { get; set; }
    public decimal? Amount { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public decimal? Percentage { get; set; }
    public bool Recurring { get; set; }
    public int? ConversionLimit { get; set; }
    public bool Stackable { get; set; }
    public string DiscountType { get; set; }
    public bool Archived { get; set; }
    public bool Expired { get; set; }
    public IEnumerable<CouponRestrictionModel> CouponRestrictions { get; set; }
}
