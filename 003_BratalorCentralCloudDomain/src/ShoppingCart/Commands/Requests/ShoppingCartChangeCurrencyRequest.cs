/*
 * Carries the new currency, which the aggregate checks with RequiredStringValidator.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartChangeCurrencyRequest : IShoppingCartRequest, IAggregateRequest
    {
        public string Currency { get; set; }
    }
}
