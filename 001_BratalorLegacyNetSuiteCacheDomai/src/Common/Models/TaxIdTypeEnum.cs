/*
 * Tax id kinds with explicit values 1 to 3; 0 is unnamed.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models
{
    public enum TaxIdTypeEnum
    {
        SSN = 1,
        EIN = 2,
        FIN = 3
    }
}
