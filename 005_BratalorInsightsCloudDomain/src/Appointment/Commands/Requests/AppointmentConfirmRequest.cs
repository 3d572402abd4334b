/*
 * Carries the flag the aggregate stores in ConfirmedByClient; the constructor sets it to true
 * unless it is overridden.
 */
namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests
{
    public class AppointmentConfirmRequest : IAppointmentRequest
    {
        public AppointmentConfirmRequest()
        {
            ConfirmedByClient = true;
        }

        public bool ConfirmedByClient { get; set; }
    }
}
