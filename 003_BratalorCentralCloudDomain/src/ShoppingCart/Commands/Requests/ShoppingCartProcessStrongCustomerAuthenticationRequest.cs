/*
 * Carries the outcome of a strong customer authentication step.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    /// <summary>
    /// GatewayPaymentId and Success are marked required, but Success is a bool, so that annotation
    /// always passes. Applying this requires an existing ProcessInfo.
    /// </summary>
    public class ShoppingCartProcessStrongCustomerAuthenticationRequest : IShoppingCartRequest, IAggregateRequest
    {
        public string SubscriptionId { get; set; }
        [Required]
        public string GatewayPaymentId { get; set; }
        [Required]
        public bool Success { get; set; }
    }
}
