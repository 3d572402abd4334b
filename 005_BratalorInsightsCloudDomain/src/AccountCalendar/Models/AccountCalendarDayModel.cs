/*
 * One calendar date with flags for whether it holds any appointment and whether it has any
 * opening.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Models
{
    public class AccountCalendarDayModel
    {
        [Required]
        public DateTime Date { get; set; }

        [Required]
        public bool HasAppointment { get; set; }

        [Required]
        public bool HasOpening { get; set; }
    }
}
