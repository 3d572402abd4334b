/*
 * Identifies a coupon aggregate by a string Id, tagged by the Identifier attribute with the name
 * "Coupons".
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Coupon.Commands;

public class CouponIdentifier : AggregateIdentifier
{
    public CouponIdentifier() : base()
    {
    }

    public CouponIdentifier(string id)
    {
        Id = id;
    }

    [Identifier("Coupons")]
    public sealed override string Id { get; set; }
}
