using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Queries
{
    /// <summary>
    /// The shared orchestration queries for the AppointmentConfirmationOrchestration runs.
    /// </summary>
    public interface IAppointmentConfirmationOrchestrationQueryHandler : IOrchestrationQueryHandler<AppointmentConfirmationOrchestrationModel>
    {
    }
}
