/*
 * Names one coupon by its id within a product family; both values are required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Coupon.Queries;

public class CouponGetByIdQuery
{
    [Required]
    public string ProductFamilyId { get; set; }
    [Required]
    public string Id { get; set; }
}
