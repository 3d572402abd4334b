// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Chargify.Domain.Coupon.Queries;

public class CouponGetAllQuery
{
    public long ProductFamilyId { get; set; }
    public IEnumerable<string> Codes { get; set; }
    public List<long> Ids { get; set; }
    public bool CurrencyPrices { get; set; }
    public PageParametersModel PageParameters { get; set; }
}

public class CouponGetByIdQuery
{
    public long ProductFamilyId { get; set; }
    public long Id { get; set; }
}
