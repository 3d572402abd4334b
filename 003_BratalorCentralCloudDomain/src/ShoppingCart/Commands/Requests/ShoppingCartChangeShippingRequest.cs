/*
 * Carries a shipping choice by method id with an address, addressee and phone, all marked
 * required. DropShip is optional and starts false.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Address.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartChangeShippingRequest : IShoppingCartRequest, IAggregateRequest
    {
        public ShoppingCartChangeShippingRequest()
        {
            DropShip = false;
        }

        [Required]
        public string MethodId { get; set; }
        [Required]
        public StreetAddressModel Address { get; set; }
        [Required]
        public string Addressee { get; set; }
        [Required]
        public string Phone { get; set; }
        /// <summary>
        /// Left false unless the caller sets it.
        /// </summary>
        public bool DropShip { get; set; }
    }
}
