/*
 * Payment methods for an appointment; the default value is Stripe (0).
 */
namespace Bratalor.Insights.Cloud.Domain.Appointment.Models
{
    public enum AppointmentPaymentMethodEnum
    {
        Stripe,
        Other
    }
}
