using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCalendarEvent.Queries
{
    /// <summary>
    /// Query to fetch a <see cref="CachedCalendarEventModel"/> by the identifying members of
    /// <see cref="CachedCalendarEventIdentifier"/>.
    /// </summary>
    public class CachedCalendarEventGetByIdQuery
    {
        /// <summary>
        /// Unique ID of the cached calendar event in the CFS, NetSuite.
        /// </summary>
        [Identifier("CachedCalendarEvents")] public string Id { get; set; }
    }
}
