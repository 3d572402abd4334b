/*
 * Carries the filter and paging settings for listing cached subscriptions under the
 * "CachedSubscriptions" identifier.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Models;
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Queries;

[Identifier("CachedSubscriptions")]
public class CachedSubscriptionGetAllQuery
{
    public DateTime? CacheModifiedOnOrAfter { get; set; }

    public string CustomerId { get; set; }

    public bool? IsTerminated { get; set; }

    public bool? IsDeleted { get; set; }

    public IEnumerable<string> Ids { get; set; }

    public IEnumerable<string> ItemIds { get; set; }

    public PageParametersModel PageParameters { get; set; }

    /// <summary>
    /// A nullable bool, so null is kept apart from false.
    /// </summary>
    public bool? HasErrorMessage { get; set; }

    /// <summary>
    /// This bound and the next are independent nullable values, so either can be set without the
    /// other.
    /// </summary>
    public DateTime? NextDateOnOrAfter { get; set; }

    public DateTime? NextDateOnOrBefore { get; set; }

    /// <summary>
    /// A list of customer ids, separate from the single CustomerId above.
    /// </summary>
    public IEnumerable<string> CustomerIds { get; set; }
}
