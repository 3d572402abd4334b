namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Models;

/// <summary>
/// One line of a cash sale; most fields are nullable because a line may carry only part of the
/// data.
/// </summary>
public class CashSaleItemModel
{
    public string? ItemId { get; set; }

    public string? TaxCodeId { get; set; }

    public DateTime? RevRecStartDate { get; set; }

    public DateTime? RevRecEndDate { get; set; }

    public string? RevRecScheduleId { get; set; }

    /// <summary>
    /// Amount and GrossAmount are stored as given, so nothing here keeps them consistent with
    /// Quantity, Rate or TaxAmount.
    /// </summary>
    public double? Amount { get; set; }

    public string PriceLevelId { get; set; }

    public double? Quantity { get; set; }

    public string? Description { get; set; }

    /// <summary>
    /// Kept as text rather than a number, so callers must parse it before doing arithmetic.
    /// </summary>
    public string Rate { get; set; }

    /// <summary>
    /// Returned as a number from NetSuite, eg. <c>1</c>. Rather than a number like <c>0.01</c>.
    /// </summary>
    public double? TaxRate { get; set; }

    /// <summary>
    /// Stored next to TaxCodeId; the two are set separately, and nothing here keeps them in step.
    /// </summary>
    public string TaxCode { get; set; }

    public double? TaxAmount { get; set; }

    public double? GrossAmount { get; set; }
}
