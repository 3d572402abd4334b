/*
 * Carries the payment token error text. Blank text clears the stored error.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartChangePaymentTokenErrorRequest : IShoppingCartRequest, IAggregateRequest
    {
        public string Error { get; set; }
    }
}
