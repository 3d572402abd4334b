/*
 * Carries the filters for listing coupons in one product family. The handler needs exactly one of
 * ProductFamilyId or ProductFamilyHandle. Paged defaults to true, and Archived and Expired filter
 * only when set.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.Coupon.Queries;

public class CouponGetAllQuery
{
    public bool Paged { get; set; }
    public PageParametersModel PageParameters { get; set; }
    public IEnumerable<string> Ids { get; set; }
    public IEnumerable<string> Codes { get; set; }
    public string ProductFamilyId { get; set; }
    public string ProductFamilyHandle { get; set; }
    public bool? Archived { get; set; }
    public bool? Expired { get; set; }
    
    public CouponGetAllQuery()
    {
        Paged = true;
    }
}
