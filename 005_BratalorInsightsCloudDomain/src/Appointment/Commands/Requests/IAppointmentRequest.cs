using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AppointmentCommand can carry.
    /// </summary>
    public interface IAppointmentRequest : IAggregateRequest
    {
    }
}
