/*
 * Identifies one cached subscription by Id, with an optional ETag that only the two-argument
 * constructor sets.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Commands;

public class CachedSubscriptionIdentifier : AggregateIdentifier
{
    public CachedSubscriptionIdentifier()
    {
    }

    public CachedSubscriptionIdentifier(string id)
    {
        Id = id;
    }

    public CachedSubscriptionIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    /// <summary>
    /// Sealed, so no subclass can override the tagged Id again.
    /// </summary>
    [Identifier("CachedSubscriptions")]
    public sealed override string Id { get; set; }
}
