/*
 * Groups the ACH, Paypal and Propay details with a nullable Type. The class does not tie Type to
 * which detail object is filled in.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Models;

public class VendorPaymentMethodModel
{
    public VendorAchPaymentMethodModel Ach { get; set; }

    public VendorPaypalPaymentMethodModel Paypal { get; set; }

    public VendorPropayPaymentMethodModel Propay { get; set; }

    public VendorPaymentMethodTypeEnum? Type { get; set; }
}
