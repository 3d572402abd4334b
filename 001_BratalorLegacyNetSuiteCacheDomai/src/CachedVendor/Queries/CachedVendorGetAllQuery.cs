/*
 * Holds the deleted flag, id list, cache-modified lower bound and paging for listing cached
 * vendors under the "CachedVendors" identifier.
 */
using System.Collections.Generic;
using System;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Queries;

[Identifier("CachedVendors")]
public class CachedVendorGetAllQuery
{
    public bool? IsDeleted { get; set; }

    public IEnumerable<string> Ids { get; set; }

    public DateTime? CacheModifiedOnOrAfter { get; set; }

    public PageParametersModel PageParameters { get; set; }
}
