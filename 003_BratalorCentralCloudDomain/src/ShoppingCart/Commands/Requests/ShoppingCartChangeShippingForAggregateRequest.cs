/*
 * Carries the shipping model, which is marked required. The aggregate throws ArgumentException
 * when it is null, before checking processing state.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartChangeShippingForAggregateRequest : IShoppingCartRequest, IAggregateRequest
    {
        [Required]
        public ShoppingCartShippingModel Shipping { get; set; }
    }
}
