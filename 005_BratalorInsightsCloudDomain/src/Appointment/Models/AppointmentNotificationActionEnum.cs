/*
 * Actions an appointment notification can report; Create is 0, the default.
 */
namespace Bratalor.Insights.Cloud.Domain.Appointment.Models
{
    public enum AppointmentNotificationActionEnum
    {
        Create,
        Reschedule,
        Cancel,
        SendConfirmationRequest,
        SendPaymentRequest,
        Confirmed,
        PayementSubmitted        
    }
}
