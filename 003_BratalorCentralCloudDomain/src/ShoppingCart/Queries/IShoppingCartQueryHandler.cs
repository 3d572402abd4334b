/*
 * Declares the shopping cart read surface as HandleAsync overloads chosen by query type. The reads
 * cover one cart by id, paged carts, paged event history in plain or detailed form, and an
 * email-availability answer. The first two reads share their exact signatures with the reader
 * interface.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Queries
{
    public interface IShoppingCartQueryHandler
    {
        Task<ShoppingCartModel> HandleAsync(ShoppingCartGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ShoppingCartModel>> HandleAsync(ShoppingCartGetAllQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AggregateEventModel>> HandleAsync(ShoppingCartGetAllEventsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(ShoppingCartGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns a dedicated model rather than a bool, so its fields carry the answer.
        /// </summary>
        Task<ShoppingCartEmailAvailableModel> HandleAsync(ShoppingCartGetEmailAvailableQuery query, CancellationToken cancellationToken = default);
    }
}
