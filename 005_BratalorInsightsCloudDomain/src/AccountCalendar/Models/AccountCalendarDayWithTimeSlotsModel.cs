/*
 * A date paired with its time slots; only the date is marked required, so TimeSlots may be null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Models
{
    public class AccountCalendarDayWithTimeSlotsModel
    {
        [Required]
        public DateTime Date { get; set; }
        public IEnumerable<AccountCalendarDayTimeSlotModel> TimeSlots { get; set; }
    }
}
