/*
 * Carries the filter and paging settings for listing cached shipping items under the
 * "CachedShippingItems" identifier.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedShippingItem.Queries;

[Identifier("CachedShippingItems")]
public class CachedShippingItemGetAllQuery
{
    public PageParametersModel PageParameters { get; set; }

    /// <summary>
    /// Nullable, unlike ShippingItemModel.Subsidiary, so this filter can stay unset.
    /// </summary>
    public SubsidiaryEnum? Subsidiary { get; set; }

    public string ShippingMethod { get; set; }

    public string ShippingCarrier { get; set; }

    public bool? Inactive { get; set; }

    /// <summary>
    /// Named ModifiedOnOrAfter, while the other get-all queries use CacheModifiedOnOrAfter.
    /// </summary>
    public DateTime? ModifiedOnOrAfter { get; set; }

    public IEnumerable<string> Ids { get; set; }
}
