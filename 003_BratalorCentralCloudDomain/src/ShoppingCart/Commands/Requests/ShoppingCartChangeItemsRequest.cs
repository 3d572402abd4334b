/*
 * Carries replacement cart items given only by id and quantity.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartChangeItemsRequest : IShoppingCartRequest, IAggregateRequest
    {
        public IEnumerable<ShoppingCartItemCreateRequest> Items { get; set; }
    }
}
