/*
 * Carries everything the aggregate constructor needs to start a cart.
 */
using System.Collections.Generic;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartCreateForAggregateRequest : IShoppingCartRequest, IAggregateRequest
    {
        public string UserId { get; set; }
        /// <summary>
        /// Must be set together with UserId when Customer has no id; otherwise the constructor
        /// throws.
        /// </summary>
        public string UserEmail { get; set; }
        public string Currency { get; set; }
        public IEnumerable<ShoppingCartItemCreateForAggregateRequest> Items { get; set; }
        /// <summary>
        /// A customer with a non-empty Id disables the UserId and UserEmail pairing check. When
        /// UserEmail is set, the customer's email must still match it.
        /// </summary>
        public ShoppingCartCustomerModel Customer { get; set; }
        public IEnumerable<string> CouponIds { get; set; }
        /// <summary>
        /// Null or empty coupon lists are stored as null, and duplicates throw.
        /// </summary>
        public IEnumerable<string> CouponCodes { get; set; }
    }
}
