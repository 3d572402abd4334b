/*
 * Vendor payment methods: values 1 to 4 as for partners, plus PayQuicker at 9.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models
{
    public enum VendorPaymentMethodTypeEnum
    {
        Ach = 1,
        Paypal = 2,
        Propay = 3,
        Check = 4,
        PayQuicker = 9
    }
}
