/*
 * Pairs a shopping-cart request of type T with the cart's identifier and an optional user id, and
 * hands all three to the AggregateCommand base constructor.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands;

public class ShoppingCartCommand<T> : AggregateCommand<ShoppingCartIdentifier, T> where T : IShoppingCartRequest
{
    public ShoppingCartCommand(ShoppingCartIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
    {
    }
}
