/*
 * Carries an optional tax amount. A null tax counts as 0 when the total is computed.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartChangeTaxRequest : IShoppingCartRequest, IAggregateRequest
    {
        public decimal? Tax { get; set; }
    }
}
