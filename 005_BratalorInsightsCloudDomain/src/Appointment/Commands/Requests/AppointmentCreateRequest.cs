/*
 * Differs from the aggregate's create request: it has no Duration and no Price, and it adds a
 * required IsClient flag, so it cannot be passed to the aggregate constructor directly.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests
{
    public class AppointmentCreateRequest : IAppointmentRequest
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
        public bool IsClient { get; set; }
        public string AssociateId { get; set; }
    }
}
