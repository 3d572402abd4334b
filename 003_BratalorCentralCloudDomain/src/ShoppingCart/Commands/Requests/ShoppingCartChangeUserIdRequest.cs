/*
 * Carries only a user id for a cart.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartChangeUserIdRequest : IShoppingCartRequest, IAggregateRequest
    {
        public string UserId { get; set; }
    }
}
