/*
 * Carries the discount amount stored on the cart and subtracted when the cart total is computed.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartChangeDiscountRequest : IShoppingCartRequest, IAggregateRequest
    {
        public decimal Discount { get; set; }
    }
}
