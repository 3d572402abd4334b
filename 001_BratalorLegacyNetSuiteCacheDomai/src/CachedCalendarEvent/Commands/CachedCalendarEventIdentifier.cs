using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCalendarEvent.Commands
{
    /// <summary>
    /// See <see cref="CachedCalendarEventModel"/> for model.
    /// </summary>
    public class CachedCalendarEventIdentifier : AggregateIdentifier
    {
        /// <summary>
        /// The empty constructor lets the identifier be bound before Id is set.
        /// </summary>
        public CachedCalendarEventIdentifier()
        {
        }

        /// <summary>
        /// Calendar events are keyed by Id alone, with no customer scope, unlike cash sales.
        /// </summary>
        public CachedCalendarEventIdentifier(string id)
        {
            Id = id;
        }

        public CachedCalendarEventIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// Unique ID of the cached calendar event in the CFS, NetSuite.
        /// </summary>
        [IdentifierAttribute("CachedCalendarEvents")]
        public sealed override string Id { get; set; }
    }
}
