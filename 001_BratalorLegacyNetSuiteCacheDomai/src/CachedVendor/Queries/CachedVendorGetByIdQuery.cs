/*
 * Carries the single Id used to look up one cached vendor.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Queries;

public class CachedVendorGetByIdQuery
{
    [Identifier("CachedVendors")]
    public string Id { get; set; }
}
