/*
 * Empty marker request; the aggregate stamps ConfirmationRequestDate once per confirmation cycle
 * when it is applied.
 */
namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests
{
    public class AppointmentSendConfirmationRequestToClientRequest : IAppointmentRequest
    {
    }
}
