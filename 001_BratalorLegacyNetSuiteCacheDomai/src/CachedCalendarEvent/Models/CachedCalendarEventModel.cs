/*
 * Cache entry for a calendar event; it takes its id, ETag, aggregate info, deletion flag and
 * wrapped model from the generic base.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCalendarEvent.Models
{
    public class CachedCalendarEventModel : CachedAggregateModel<CalendarEventModel>, IAggregateModel
    {
        public CachedCalendarEventModel()
        {
        }
    }
}
