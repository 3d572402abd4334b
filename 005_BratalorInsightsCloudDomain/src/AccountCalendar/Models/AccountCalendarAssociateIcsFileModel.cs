/*
 * Links an associate id to its ICS file id; IcsFileUrl is set afterwards by the property
 * calculator from that file id.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Models
{
    public class AccountCalendarAssociateIcsFileModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public string IcsFileId { get; set; }

        [Required]
        public string IcsFileUrl { get; set; }
    }
}
