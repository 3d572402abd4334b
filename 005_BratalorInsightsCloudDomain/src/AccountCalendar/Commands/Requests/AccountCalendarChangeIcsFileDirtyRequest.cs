/*
 * Sets the owner ICS file's dirty flag; the handler skips saving when the stored flag already
 * matches.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests
{
    public class AccountCalendarChangeIcsFileDirtyRequest : IAccountCalendarRequest, IAggregateRequest
    {
        [Required]
        public bool Dirty { get; set; }
    }
}
