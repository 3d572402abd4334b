/*
 * Recurring pricing under one Chargify product: a required monthly price and price point, with
 * optional yearly ones.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;

public class SoftwareProductSubscriptionModel
{
    [Required]
    public long ChargifyProductId { get; set; }

    [Required]
    public decimal MonthPrice { get; set; }

    [Required]
    public long MonthChargifyPricePointId { get; set; }

    /// <summary>
    /// The yearly price and its price point are both nullable, so a product may offer monthly
    /// billing only.
    /// </summary>
    public decimal? YearPrice { get; set; }

    public long? YearChargifyPricePointId { get; set; }
}
