/*
 * Copies the strong customer authentication details of a shopping cart process from a model into
 * properties that only the constructor sets, so an instance stays unchanged once built;
 * ShoppingCartProcessInfoEntity creates one when an error request carries these details.
 */
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Aggregate.ValueObjects
{
    /// <summary>
    /// Represents the strong customer authentication info of a shopping cart process.
    /// </summary>
    public class ShoppingCartProcessInfoStrongCustomerAuthenticationValueObject
    {
        ShoppingCartProcessInfoStrongCustomerAuthenticationValueObject() { }

        /// <summary>
        /// Create object
        /// </summary>
        /// <param name="model">The model instance.</param>
        public ShoppingCartProcessInfoStrongCustomerAuthenticationValueObject(ShoppingCartProcessInfoStrongCustomerAuthenticationModel model)
        {
            // Each value is copied without checks, so any of them may be null; a null model throws
            // NullReferenceException here.
            ActionLink = model.ActionLink;
            GatewayPaymentId = model.GatewayPaymentId;
            Description = model.Description;
            Error = model.Error;
            CallBackUrl = model.CallBackUrl;
        }

        public string ActionLink { get; private set; }
        public string GatewayPaymentId { get; private set; }
        public string Description { get; private set; }
        public string Error { get; private set; }
        public string CallBackUrl { get; private set; }
    }
}
