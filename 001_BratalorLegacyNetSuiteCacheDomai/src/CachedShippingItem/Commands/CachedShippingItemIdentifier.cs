/*
 * Identifies one cached shipping item by Id, with an optional ETag that only the two-argument
 * constructor sets.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedShippingItem.Commands;

public class CachedShippingItemIdentifier : AggregateIdentifier
{
    public CachedShippingItemIdentifier()
    {
    }

    public CachedShippingItemIdentifier(string id)
    {
        Id = id;
    }

    public CachedShippingItemIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    /// <summary>
    /// Sealed, so no subclass can override the tagged Id again.
    /// </summary>
    [Identifier("CachedShippingItems")]
    public sealed override string Id { get; set; }
}
