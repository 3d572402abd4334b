/*
 * Holds a single PropayId for the Propay payment method.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Models;

public class VendorPropayPaymentMethodModel
{
    public string PropayId { get; set; }
}
