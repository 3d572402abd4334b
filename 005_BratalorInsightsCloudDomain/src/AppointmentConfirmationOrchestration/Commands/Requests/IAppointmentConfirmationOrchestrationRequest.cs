using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AppointmentConfirmationOrchestrationCommand can carry.
    /// </summary>
    public interface IAppointmentConfirmationOrchestrationRequest : IAggregateRequest
    {
    }
}
