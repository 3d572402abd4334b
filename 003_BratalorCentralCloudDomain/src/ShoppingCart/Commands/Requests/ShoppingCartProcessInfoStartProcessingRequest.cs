/*
 * Has no fields, so the request's type alone carries its meaning.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartProcessInfoStartProcessingRequest : IShoppingCartRequest, IAggregateRequest
    {
    }
}
