/*
 * Id and initial dirty flag of the owner ICS file when a calendar is created.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests
{
    public class AccountCalendarCreateIcsFileRequest
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public bool Dirty { get; set; }
    }
}
