/*
 * Holds a vendor's tax id, its type and its 1099 eligibility, which the constructor sets to false
 * at the start.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Models;

public class VendorTaxModel
{
    public VendorTaxModel()
    {
        Is1099Eligible = false;
    }

    public string Id { get; set; }

    public TaxIdTypeEnum Type { get; set; }

    public bool Is1099Eligible { get; set; }
}
