/*
 * Carries the single Id used to look up one cached shipping item.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedShippingItem.Queries;

public class CachedShippingItemGetByIdQuery
{
    [Identifier("CachedShippingItems")]
    public string Id { get; set; }
}
