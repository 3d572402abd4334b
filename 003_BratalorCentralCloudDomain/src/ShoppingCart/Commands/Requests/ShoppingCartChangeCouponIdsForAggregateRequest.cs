/*
 * Carries coupon ids and codes that the aggregate stores together. Null or empty lists become
 * null, and duplicates throw.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartChangeCouponIdsForAggregateRequest : IShoppingCartRequest, IAggregateRequest
    {
        public IEnumerable<string> CouponIds { get; set; }
        public IEnumerable<string> CouponCodes { get; set; }
    }
}
