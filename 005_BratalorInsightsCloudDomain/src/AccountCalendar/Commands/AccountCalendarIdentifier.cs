/*
 * Identifies one account calendar aggregate by id and optional ETag, with the id tagged
 * "AccountCalendars". The command handler uses this same id as the account id when it queries
 * associates and appointments.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands
{
    public class AccountCalendarIdentifier : AggregateIdentifier
    {
        public AccountCalendarIdentifier()
        {
        }

        public AccountCalendarIdentifier(string id)
        {
            Id = id;
        }

        public AccountCalendarIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("AccountCalendars")]
        public sealed override string Id { get; set; }
    }
}
