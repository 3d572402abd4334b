/*
 * Identifies one cached vendor by Id, with an optional ETag that only the two-argument constructor
 * sets.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Commands;

public class CachedVendorIdentifier : AggregateIdentifier
{
    public CachedVendorIdentifier()
    {
    }

    public CachedVendorIdentifier(string id)
    {
        Id = id;
    }

    public CachedVendorIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    /// <summary>
    /// Sealed, so no subclass can override it again.
    /// </summary>
    [Identifier("CachedVendors")]
    public sealed override string Id { get; set; }
}
