/*
 * Carries the new price; the aggregate rejects negative values and clears the payment request date
 * at zero.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests
{
    public class AppointmentChangePriceRequest : IAppointmentRequest
    {
        [Required]
        public decimal Price { get; set; }
    }
}
