/*
 * Reschedule input with a start date and an IsClient flag but no Duration, unlike the request the
 * aggregate accepts.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests
{
    public class AppointmentRescheduleRequest : IAppointmentRequest
    {
        [Required]
        public DateTime StartDate { get; set; }

        [Required]
        public bool IsClient { get; set; }
    }
}
