/*
 * Represents an account calendar's ICS file as a validated Id and a Dirty flag, both taken from a
 * create request; the flag can later be changed through Apply.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Aggregate.Entities
{
    public class AccountCalendarIcsFileEntity
    {
        private string id;

        private AccountCalendarIcsFileEntity()
        {

        }

        public AccountCalendarIcsFileEntity(AccountCalendarCreateIcsFileRequest request)
        {
            Id = request.Id;

            Dirty = request.Dirty;
        }

        public string Id
        {
            get => id;
            set
            {
                RequiredStringValidator.Validate(value, nameof(Id));

                id = value;
            }
        }

        public bool Dirty { get; set; }

        /// <summary>
        /// Being internal, this is reachable only from this assembly, such as the calendar
        /// aggregate; the public Dirty setter can also change the flag directly.
        /// </summary>
        internal void Apply(AccountCalendarChangeIcsFileDirtyRequest request)
        {
            Dirty = request.Dirty;
        }
    }
}
