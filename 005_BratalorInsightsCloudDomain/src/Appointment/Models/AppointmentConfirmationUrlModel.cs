/*
 * Carries a single confirmation URL string with no validation attribute on it.
 */
namespace Bratalor.Insights.Cloud.Domain.Appointment.Models
{
    public class AppointmentConfirmationUrlModel
    {
        public string Url { get; set; }
    }
}
