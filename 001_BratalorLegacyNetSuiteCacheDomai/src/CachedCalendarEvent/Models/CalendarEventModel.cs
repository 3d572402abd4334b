/*
 * Calendar event data held inside a cache entry, optionally tied to an opportunity and to a
 * Griffin Hill step.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCalendarEvent.Models;

public class CalendarEventModel : IAggregateModel
{
    public string Id { get; set; }

    public string? ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }
    public string? OpportunityId { get; set; }
    public string Title { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    /// <summary>
    /// Optional; null when no step details are attached to the event.
    /// </summary>
    public GriffinHillStepModel? GriffinHillStep { get; set; }
}
