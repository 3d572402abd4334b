/*
 * Command that pairs an appointment identifier with a typed appointment request.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands
{
    public class AppointmentCommand<T> : AggregateCommand<AppointmentIdentifier, T>
        where T : IAppointmentRequest
    {
        /// <summary>
        /// userId defaults to null when omitted, and all three arguments go to the base constructor
        /// as given.
        /// </summary>
        public AppointmentCommand(AppointmentIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
