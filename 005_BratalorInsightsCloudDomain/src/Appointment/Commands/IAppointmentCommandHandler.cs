/*
 * Declares the write side for appointments. There is one HandleAsync overload per request type,
 * each wrapped in the generic AppointmentCommand. The compiler picks the overload from the
 * command's type argument, and each overload returns the resulting AppointmentModel.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands
{
    /// <summary>
    /// Handler for command appointment
    /// </summary>
    public interface IAppointmentCommandHandler
    {
        /// <summary>
        /// Every overload's token defaults to default, which means no cancellation when the caller
        /// leaves it out.
        /// </summary>
        Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentCreateRequest> command, CancellationToken cancellationToken = default);
        Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentCancelRequest> command, CancellationToken cancellationToken = default);
        Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentRescheduleRequest> command, CancellationToken cancellationToken = default);
        Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentConfirmRequest> command, CancellationToken cancellationToken = default);
        Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentRemoveConfirmationRequest> command, CancellationToken cancellationToken = default);
        Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentSendConfirmationRequestToClientRequest> command, CancellationToken cancellationToken = default);
    }
}
