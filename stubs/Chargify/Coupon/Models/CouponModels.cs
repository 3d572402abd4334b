// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Coupon.Models;

public class CouponModel
{
    public long Id { get; set; }
    public long ProductFamilyId { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? UpdatedAt { get; set; }
    public DateTime? ArchivedAt { get; set; }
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
    public List<CouponRestrictionModel> CouponRestrictions { get; set; } = new();
}

public class CouponRestrictionModel
{
    public long Id { get; set; }
    public string ItemType { get; set; }
    public long ItemId { get; set; }
    public string Name { get; set; }
    public string Handle { get; set; }
}
