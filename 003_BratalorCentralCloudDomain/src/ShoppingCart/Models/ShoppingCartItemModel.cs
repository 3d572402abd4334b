using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Models;

/// <summary>
/// One line of a cart; Total is the price times the quantity.
/// </summary>
public class ShoppingCartItemModel
{
    [Required]
    public string Id { get; set; }
    public long ChargifyId { get; set; }
    [Required]
    public int Quantity { get; set; }
    public string Name { get; set; }
    [Required]
    public decimal Price { get; set; }
    public ImageReferenceModel HtmlImage { get; set; }
    public decimal Total { get; set; }
}
