/*
 * Holds the first and last name used when the vendor is a person.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Models;

public class VendorPersonNameModel
{
    public string FirstName { get; set; }

    public string LastName { get; set; }
}
