/*
 * Empty marker request; applying it clears ConfirmationDate, ConfirmedByClient and
 * ConfirmationRequestDate on the aggregate.
 */
namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests
{
    public class AppointmentRemoveConfirmationRequest : IAppointmentRequest
    {
    }
}
