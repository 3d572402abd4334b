/*
 * Holds a single PaypalId for the Paypal payment method.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Models;

public class VendorPaypalPaymentMethodModel
{
    public string PaypalId { get; set; }
}
