/*
 * Partner payment methods with explicit values 1 to 4; 0 is unnamed.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models
{
    public enum PartnerPaymentMethodTypeEnum
    {
        Ach = 1,
        Paypal = 2,
        Propay = 3, 
        Check = 4
    }
}
