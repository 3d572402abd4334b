/*
 * Carries a replacement list of coupon ids for a cart, without coupon codes.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartChangeCouponIdsRequest : IShoppingCartRequest, IAggregateRequest
    {
        public IEnumerable<string> CouponIds { get; set; }
    }
}
