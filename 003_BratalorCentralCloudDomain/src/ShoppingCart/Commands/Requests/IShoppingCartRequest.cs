using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a shopping cart command can carry.
    /// </summary>
    public interface IShoppingCartRequest : IAggregateRequest
    {
    }
}
