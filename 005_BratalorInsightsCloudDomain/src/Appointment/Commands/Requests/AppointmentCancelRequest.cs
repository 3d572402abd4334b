/*
 * Asks to cancel an appointment, carrying a required flag that says whether the client is the one
 * asking.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests
{
    public class AppointmentCancelRequest : IAppointmentRequest
    {
        [Required]
        public bool IsClient { get; set; }
    }
}
