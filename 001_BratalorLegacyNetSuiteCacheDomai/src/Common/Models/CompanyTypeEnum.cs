/*
 * Company kinds numbered implicitly: Customer is 0, Partner is 1.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models
{
    public enum CompanyTypeEnum
    {
        Customer,
        Partner
    }
}
