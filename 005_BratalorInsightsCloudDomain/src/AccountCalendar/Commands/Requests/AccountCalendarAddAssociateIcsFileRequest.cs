/*
 * Applied to the calendar aggregate to link an associate id to that associate's ICS file id.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests
{
    public class AccountCalendarAddAssociateIcsFileRequest
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public string IcsFileId { get; set; }
    }
}
