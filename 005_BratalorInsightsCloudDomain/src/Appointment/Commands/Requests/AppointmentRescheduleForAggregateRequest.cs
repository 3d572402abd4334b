/*
 * Carries the new start and duration; the aggregate recomputes EndDate from them and clears both
 * confirmation dates.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests
{
    public class AppointmentRescheduleForAggregateRequest : IAppointmentRequest
    {
        [Required]
        public DateTime StartDate { get; set; }
        [Required]
        public TimeSpan Duration { get; set; }
    }
}
