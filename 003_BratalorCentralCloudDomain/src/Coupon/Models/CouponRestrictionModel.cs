/*
 * Describes one item a coupon is restricted to, with both Id and ItemId held as strings.
 */
namespace Bratalor.Central.Cloud.Domain.Coupon.Models;

public class CouponRestrictionModel
{
    public string Id { get; set; }
    public string ItemType { get; set; }
    public string ItemId { get; set; }
    public string Name { get; set; }
    public string Handle { get; set; }
}
