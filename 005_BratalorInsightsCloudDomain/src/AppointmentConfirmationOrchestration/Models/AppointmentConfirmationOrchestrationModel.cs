/*
 * Extends the shared orchestration model with a progress object that holds a Total count.
 */
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Models
{
    public class AppointmentConfirmationOrchestrationModel : OrchestrationModel
    {
        public AppointmentConfirmationOrchestrationProgressModel Progress { get; set; }
    }
}
