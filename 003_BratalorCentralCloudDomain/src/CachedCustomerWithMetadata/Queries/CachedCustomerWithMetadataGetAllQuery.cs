/*
 * Filter set for reading cached customers with metadata by ids, cache modification date, several
 * kinds of linked account id or search text, with paging on or off.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Queries;

[Identifier("CachedCustomerWithMetadatas")]
public class CachedCustomerWithMetadataGetAllQuery
{
    /// <summary>
    /// Paging is on by default; the orchestration turns it off when it looks up cached copies by
    /// id.
    /// </summary>
    public CachedCustomerWithMetadataGetAllQuery()
    {
        Paged = true;
    }

    public bool Paged { get; set; }

    public PageParametersModel? PageParameters { get; set; }

    public IEnumerable<string>? Ids { get; set; }
    public DateTime? CacheModifiedOnOrAfter { get; set; }
    public string? CompassAccountId { get; set; }
    public IEnumerable<string>? CompassAccountIds { get; set; }
    public string? ProClinicId { get; set; }
    public IEnumerable<string>? ProClinicIds { get; set; }
    public string? LinkAccountId { get; set; }
    public IEnumerable<string>? LinkAccountIds { get; set; }
    public string? InsightsAccountId { get; set; }
    public IEnumerable<string>? InsightsAccountIds { get; set; }
    public string? SearchText { get; set; }
}
