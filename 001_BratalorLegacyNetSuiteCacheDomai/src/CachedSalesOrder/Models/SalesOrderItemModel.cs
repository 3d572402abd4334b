/*
 * Describes one sales order line: item and price level references, quantity, an optional total, a
 * tax code and revenue recognition fields.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using System;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSalesOrder.Models;

public class SalesOrderItemModel
{
    public ItemReferenceModel Item { get; set; }

    public ItemPriceLevelReferenceModel PriceLevel { get; set; }

    /// <summary>
    /// Not nullable, so an unset quantity reads as 0.
    /// </summary>
    public double Quantity { get; set; }

    public double? Total { get; set; }

    public string TaxCodeId { get; set; }

    public DateTime? RevRecStartDate { get; set; }

    public DateTime? RevRecEndDate { get; set; }

    public string RevRecScheduleId { get; set; }
}
