using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the AppointmentConfirmationOrchestration runs.
    /// </summary>
    public interface IAppointmentConfirmationOrchestrationRepository : IOrchestrationSequentialRepository<AppointmentConfirmationOrchestrationIdentifier, AppointmentConfirmationOrchestrationModel>
    {
    }
}
