/*
 * Read model of one shopping cart, exposed as an IAggregateModel through Id, ETag and
 * AggregateInfo. ShoppingCartQueryHandler returns it from reader results only after
 * ShoppingCartPropertyCalculator.AddProperties has run on it. Currency, Subtotal and Total are
 * required. Tax is nullable, so a missing tax can be told apart from a tax of zero, and Discount
 * defaults to zero when unset.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Models;

public class ShoppingCartModel : IAggregateModel
{
    [Required]
    public string Id { get; set; }
    public string ETag { get; set; }
    public AggregateInfoModel AggregateInfo { get; set; }
    public string UserId { get; set; }
    public string UserEmail { get; set; }
    [Required]
    public string Currency { get; set; }
    /// <summary>
    /// Nullable collection. A cart read back without items can carry null here rather than an empty
    /// list.
    /// </summary>
    public IEnumerable<ShoppingCartItemModel> Items { get; set; }
    public ShoppingCartCustomerModel Customer { get; set; }
    public ShoppingCartShippingModel Shipping { get; set; }
    public ShoppingCartProcessInfoModel ProcessInfo { get; set; }
    [Required]
    public decimal Subtotal { get; set; }
    public decimal? Tax { get; set; }
    [Required]
    public decimal Total { get; set; }
    public IEnumerable<string> CouponCodes { get; set; }
    public IEnumerable<string> CouponIds { get; set; }
    public decimal Discount { get; set; }
    public string PaymentTokenError { get; set; }
}
