using Bratalor.Central.Cloud.Domain.ShoppingCart.Aggregate;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Commands;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Infrastructure
{
    /// <summary>
    /// Loads and saves shopping cart aggregates.
    /// </summary>
    public interface IShoppingCartRepository : IAggregateRepository<ShoppingCartIdentifier, ShoppingCartAggregate, ShoppingCartModel, IShoppingCartRequest>
    {
    }
}
