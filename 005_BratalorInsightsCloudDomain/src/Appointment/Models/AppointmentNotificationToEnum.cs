/*
 * Recipients of an appointment notification; WP is 0, Client is 1.
 */
namespace Bratalor.Insights.Cloud.Domain.Appointment.Models
{
    public enum AppointmentNotificationToEnum
    {
        WP,
        Client
    }
}
