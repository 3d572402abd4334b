/*
 * Declares every shopping cart change as a HandleAsync overload selected by the request type
 * wrapped in ShoppingCartCommand<T>. Adding a command means adding a new request type and a
 * matching overload here. All overloads except one return the updated ShoppingCartModel, so a
 * caller gets the cart's new state without a second read. The create, currency, coupon, item,
 * customer, user, shipping, process and payment-token-error requests all follow this shape.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands
{
    public interface IShoppingCartCommandHandler
    {
        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartCreateRequest> command, CancellationToken cancellationToken = default);
        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeCurrencyRequest> command, CancellationToken cancellationToken = default);
        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeCouponIdsRequest> command, CancellationToken cancellationToken = default);
        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeItemsRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// This is the one command that returns a bare Task, so a caller that needs the cart
        /// afterwards must read it back through a query.
        /// </summary>
        Task HandleAsync(ShoppingCartCommand<ShoppingCartProcessStrongCustomerAuthenticationRequest> command, CancellationToken cancellationToken = default);
        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeUserIdRequest> command, CancellationToken cancellationToken = default);
        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeCustomerRequest> command, CancellationToken cancellationToken = default);
        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangeShippingRequest> command, CancellationToken cancellationToken = default);
        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartProcessRequest> command, CancellationToken cancellationToken = default);
        Task<ShoppingCartModel> HandleAsync(ShoppingCartCommand<ShoppingCartChangePaymentTokenErrorRequest> command, CancellationToken cancellationToken = default);
    }
}
