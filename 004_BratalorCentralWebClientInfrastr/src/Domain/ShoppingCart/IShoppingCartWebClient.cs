/*
 * Covers the whole life of a shopping cart. Queries read one cart, a page of carts, the cart's
 * event history with or without details, or whether an email is available. Commands create a cart;
 * change its currency, items, user, customer, shipping, coupons or payment token error; or process
 * it. Each command returns a ShoppingCartModel, and the request type inside ShoppingCartCommand
 * selects the overload.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Commands;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Central.WebClient.Domain.ShoppingCart
{
    /// <summary>
    /// What ShoppingCartWebClient answers over HTTP.
    /// </summary>
    public interface IShoppingCartWebClient
    {
        Task<ShoppingCartModel> HandleAsync(ShoppingCartGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Unlike every other member here, this overload gives the cancellation token no default,
        /// so each caller must pass one, even if it is CancellationToken.None.
        /// </summary>
        Task<PagedResult<ShoppingCartModel>> HandleAsync(ShoppingCartGetAllQuery query, CancellationToken cancellationToken);

        /// <summary>
        /// Events come back paged as AggregateEventModel; the WithDetails overload below returns
        /// AggregateEventWithDetailsModel pages instead.
        /// </summary>
        Task<PagedResult<AggregateEventModel>> HandleAsync(ShoppingCartGetAllEventsQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(ShoppingCartGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Answers with a dedicated ShoppingCartEmailAvailableModel rather than a bare bool.
        /// </summary>
        Task<ShoppingCartEmailAvailableModel> HandleAsync(ShoppingCartGetEmailAvailableQuery query, CancellationToken cancellationToken = default);

        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartCreateRequest> command, CancellationToken cancellationToken = default);

        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeCurrencyRequest> command, CancellationToken cancellationToken = default);

        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeItemsRequest> command, CancellationToken cancellationToken = default);

        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeUserIdRequest> command, CancellationToken cancellationToken = default);

        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeCustomerRequest> command, CancellationToken cancellationToken = default);

        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeShippingRequest> command, CancellationToken cancellationToken = default);

        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartProcessRequest> command, CancellationToken cancellationToken = default);

        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeCouponIdsRequest> command, CancellationToken cancellationToken = default);

        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangePaymentTokenErrorRequest> command, CancellationToken cancellationToken = default);
    }
}
