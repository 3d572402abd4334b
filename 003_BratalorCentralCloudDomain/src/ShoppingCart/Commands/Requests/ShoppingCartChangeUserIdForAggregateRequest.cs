/*
 * Carries the user id, email and optional customer for the aggregate. Setting UserId needs an
 * email, clearing it needs neither an email nor a customer, and an omitted customer drops the
 * stored one.
 */
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartChangeUserIdForAggregateRequest : IShoppingCartRequest, IAggregateRequest
    {
        public string UserId { get; set; }
        public string UserEmail { get; set; }
        public ShoppingCartCustomerModel Customer { get; set; }
    }
}
