/*
 * Carries the filter and paging settings for listing cached sales orders, under the
 * "CachedSalesOrders" identifier shared with the identifier class and the get-by-id query.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSalesOrder.Queries;

[Identifier("CachedSalesOrders")]
public class CachedSalesOrderGetAllQuery
{
    public string CustomerId { get; set; }

    public string PartnerId { get; set; }

    /// <summary>
    /// Nullable, so the deleted filter can be left unset.
    /// </summary>
    public bool? IsDeleted { get; set; }

    public IEnumerable<string> Ids { get; set; }

    public DateTime? CacheModifiedOnOrAfter { get; set; }

    public PageParametersModel PageParameters { get; set; }
}
