/*
 * Carries the payment profile id, token and gateway handle. The first Process call on a cart
 * builds ProcessInfo from them.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartProcessRequest : IShoppingCartRequest, IAggregateRequest
    {
        public string PaymentProfileId { get; set; }
        public string PaymentToken { get; set; }
        public string GatewayHandle { get; set; }
    }
}
