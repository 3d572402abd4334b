/*
 * One calendar event with its start and end in both UTC and local time, plus an event type.
 * AppointmentDetails and AssociateId carry no Required attribute, unlike the other properties, so
 * they may be absent.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Models
{
    public class AccountCalendarEventModel
    {
        [Required]
        public DateTime UtcStartDate { get; set; }

        [Required]
        public DateTime UtcEndDate { get; set; }

        [Required]
        public DateTime LocalStartDate { get; set; }

        [Required]
        public DateTime LocalEndDate { get; set; }

        [Required]
        public AccountCalendarEventTypeEnum Type { get; set; }

        public AppointmentWithDetailsModel AppointmentDetails { get; set; }

        public string AssociateId { get; set; }
    }
}
