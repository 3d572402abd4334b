/*
 * Stores a cached shipping item aggregate: its name, its shipping method and carrier as plain
 * strings, and an inactive flag.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedShippingItem.Models;

public class ShippingItemModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    /// <summary>
    /// Not nullable, so an unset value reads as the enum's zero member.
    /// </summary>
    public SubsidiaryEnum Subsidiary { get; set; }

    public string Name { get; set; }

    public string ShippingMethod { get; set; }

    public string ShippingCarrier { get; set; }

    public bool Inactive { get; set; }
}
