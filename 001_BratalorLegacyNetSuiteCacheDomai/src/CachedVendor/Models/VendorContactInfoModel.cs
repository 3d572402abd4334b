using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Models;

/// <summary>
/// Contact details kept on a cached vendor; each default address may be null when none is set.
/// </summary>
public class VendorContactInfoModel
{
    public string Phone { get; set; }

    public string Email { get; set; }

    public string Fax { get; set; }

    public string Url { get; set; }

    public AddressModel DefaultShippingAddress { get; set; }

    public AddressModel DefaultBillingAddress { get; set; }
}
