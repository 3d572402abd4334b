/*
 * The owner ICS file of a calendar: its stored id, the URL the property calculator builds from
 * that id, and the dirty flag.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Models
{
    public class AccountCalendarIcsFileModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public string Url { get; set; }

        [Required]
        public bool Dirty { get; set; }
    }
}
