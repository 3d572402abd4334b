/*
 * Carries the error that ended a processing attempt. The strong customer authentication details
 * are optional.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    /// <summary>
    /// Applying this requires an existing ProcessInfo; otherwise the aggregate throws
    /// ObjectNotFoundException.
    /// </summary>
    public class ShoppingCartProcessInfoErrorRequest : IShoppingCartRequest, IAggregateRequest
    {
        [Required]
        public ErrorModel Error { get; set; }
        public ShoppingCartProcessInfoStrongCustomerAuthenticationModel StrongCustomerAuthentication { get; set; }
    }
}
