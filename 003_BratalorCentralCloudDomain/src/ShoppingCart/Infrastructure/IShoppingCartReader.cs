/*
 * Declares storage reads for shopping carts, one cart by id and a paged result for get-all, taking
 * the same query types that the query handler accepts.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Queries;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Infrastructure
{
    public interface IShoppingCartReader
    {
        Task<ShoppingCartModel> HandleAsync(ShoppingCartGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ShoppingCartModel>> HandleAsync(ShoppingCartGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
