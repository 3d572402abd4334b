/*
 * Carries full item details. The aggregate replaces every item with this list, and a null or empty
 * list empties the cart.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartChangeItemsForAggregateRequest : IShoppingCartRequest, IAggregateRequest
    {
        public IEnumerable<ShoppingCartItemCreateForAggregateRequest> Items { get; set; }
    }
}
