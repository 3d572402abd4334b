using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCalendarEvent.Queries;

/// <summary>
/// Horizontal filter and paginate <see cref="CachedCalendarEvent"/>. <br/>
/// If testing this endpoint with swagger, forms (i.e. arrays) do not serialize
/// as they do in .NET, so you'll have to remove the subscript key (e.g. `InvitationStatuses[0]`
/// should be `InvitationStatuses`).
/// </summary>
[Identifier("CachedCalendarEvents")]
public class CachedCalendarEventGetAllQuery
{
    /// <summary>
    /// Optional unique ID of the related opportunity.
    /// </summary>
	public string? OpportunityId { get; set; }

    /// <summary>
    /// Optional flag to filter events based on Griffin Hill.
    /// </summary>
    public bool? IsGriffinHill { get; set; }

    /// <summary>
    /// Arbitrary myhr daemon flag to exclude deleted events.
    /// </summary>
    public bool? IsDeleted { get; set; }

    /// <summary>
    /// Unique IDs of the events in the CFS, NetSuite.
    /// </summary>
    public IEnumerable<string>? Ids { get; set; }

    /// <summary>
    /// Optional filter based on the last modified date in time of the local cache entity. For example, 
    /// this is used to help MyHR fetch deleted dat
    /// </summary>
    public DateTime? CacheModifiedOnOrAfter { get; set; }

    /// <summary>
    /// When null, paging falls back to whatever default the reader applies.
    /// </summary>
    public PageParametersModel? PageParameters { get; set; }
}
