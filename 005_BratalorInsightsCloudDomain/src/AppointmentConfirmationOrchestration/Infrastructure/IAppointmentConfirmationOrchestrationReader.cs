using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the AppointmentConfirmationOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface IAppointmentConfirmationOrchestrationReader : IOrchestrationSequentialReader<AppointmentConfirmationOrchestrationModel>
    {
    }
}
