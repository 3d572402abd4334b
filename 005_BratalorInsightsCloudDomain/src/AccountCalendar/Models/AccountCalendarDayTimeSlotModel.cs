/*
 * One time slot, with its start given both as a local time of day and as a UTC date, an optimal
 * flag, and the ids of the associates tied to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Models
{
    public class AccountCalendarDayTimeSlotModel
    {
        [Required]
        public TimeSpan LocalStartTime { get; set; }

        [Required]
        public DateTime UtcStartDate { get; set; }

        [Required]
        public bool IsOptimal { get; set; }

        [Required]
        public IEnumerable<string> AssociateIds { get; set; }
    }
}
