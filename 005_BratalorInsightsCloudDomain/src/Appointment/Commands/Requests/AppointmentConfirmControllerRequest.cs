/*
 * Confirmation input whose IsClient flag is set to true by the constructor, so callers that omit
 * it count as the client.
 */
namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests
{
    public class AppointmentConfirmControllerRequest : IAppointmentRequest
    {
        public AppointmentConfirmControllerRequest()
        {
            IsClient = true;
        }

        public bool IsClient { get; set; }
    }
}
