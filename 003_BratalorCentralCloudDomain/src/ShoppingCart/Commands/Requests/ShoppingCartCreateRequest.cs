/*
 * Carries a new cart request that names the user and customer by id and lists items by id and
 * quantity, with optional coupon ids.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartCreateRequest : IShoppingCartRequest, IAggregateRequest
    {
        public string UserId { get; set; }
        public string CustomerId { get; set; }
        public string Currency { get; set; }
        public IEnumerable<ShoppingCartItemCreateRequest> Items { get; set; }
        public IEnumerable<string> CouponIds { get; set; }
    }
}
