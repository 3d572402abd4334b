/*
 * Describes the shipping choice for a cart. Method, Address, Addressee and Phone are all
 * [Required], and DropShip flags a drop-shipped order.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Models;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Models;

public class ShoppingCartShippingModel
{
    [Required]
    public ShippingMethodSummaryModel Method { get; set; }
    [Required]
    public StreetAddressModel Address { get; set; }
    [Required]
    public string Addressee { get; set; }
    [Required]
    public string Phone { get; set; }
    public bool DropShip { get; set; }

    public ShoppingCartShippingModel()
    {
        // Set explicitly, although false is already the default for a bool.
        DropShip = false;
    }
}
