/*
 * Describes one entry a vendor payment is applied to: due date, type, reference number, original
 * amount, amount due and payment.
 */
using System;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendorPayment.Models;

public class VendorPaymentApplyModel
{
    public DateTime DateDue { get; set; }

    public string Type { get; set; }

    public string RefNum { get; set; }

    public double OriginalAmount { get; set; }

    public double AmountDue { get; set; }

    public double Payment { get; set; }
}
