/*
 * Carries everything the aggregate constructor needs to create an appointment. Duration must be
 * positive and fit the 15-minute resolution check, and Price must not be negative. AssociateId is
 * optional; an empty value becomes null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests
{
    public class AppointmentCreateForAggregateRequest : IAppointmentRequest
    {
        [Required]
        public string ClientId { get; set; }

        [Required]
        public string TypeId { get; set; }

        [Required]
        public bool Remote { get; set; }

        [Required]
        public DateTime StartDate { get; set; }

        [Required]
        public TimeSpan Duration { get; set; }

        [Required]
        public decimal Price { get; set; }

        public string AssociateId { get; set; }
    }
}
