/*
 * Carries the filter and paging settings for listing cached partners, under the same
 * "CachedPartners" identifier as the get-by-id query.
 */
using System.Collections.Generic;
using System;
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Queries;

[Identifier("CachedPartners")]
public class CachedPartnerGetAllQuery
{
    public string UserId { get; set; }

    public SubsidiaryEnum? Subsidiary { get; set; }

    public DateTime? CacheModifiedOnOrAfter { get; set; }

    public string PartnerCode { get; set; }

    public string Email { get; set; }

    /// <summary>
    /// A nullable bool has three states, so null is kept apart from an explicit false.
    /// </summary>
    public bool? HasUserId { get; set; }

    public IEnumerable<string> Ids { get; set; }

    public PageParametersModel PageParameters { get; set; }

    public bool? IsDeleted { get; set; }
}
